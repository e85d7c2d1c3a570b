using UnityEngine;

/// <summary>
/// A platform the player lands on; every landing but on the run's start platform scores one.
/// </summary>
public class PlatformObject : MonoBehaviour
{
    [SerializeField] bool _IsStartPlatform;

    public void Next()
    {
        if (_IsStartPlatform)
        {
            return;
        }
        GameManager.Instance.Score++;
        UIManager.Instance.UpdateScoreTxt(GameManager.Instance.Score);
    }
}
