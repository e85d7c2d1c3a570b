using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scene singleton on the main camera that shakes it.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;

    private void Awake()
    {
        Instance = this;
    }
    public void Shake(float duration, float strength, int vibrato, float randomness)
    {
        // Completes a running shake first, so the camera always comes back to its place.
        transform.DOKill(true);
        transform.DOShakePosition(duration, strength, vibrato, randomness);
    }
}
