/*
 * Holds the run's score and tuning values on a static Instance that Awake sets. SlowMotion
 * switches Time.timeScale between slowTimeScale and 1 and starts or ends UIManager's slow fade.
 * SpawnEndGame turns slow motion off, hands the last and best score to UIManager, zeroes the score
 * and brings back the main menu.
 */
using UnityEngine;

/// <summary>
/// Scene singleton that holds the run's score and tuning values, switches slow motion and ends a run.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public float slowTimeScale = 0.2f;
    public float GameShadowValue = 0.5f;
    public float CurrentMidSpeed = 1.5f;
    public float CurrentMidAmpl = 400;
    public int Score;
    public bool IsSlowMotion;
    int _MaxScore;

    private void Awake()
    {
        Instance = this;
    }
    public void SlowMotion(bool on)
    {
        IsSlowMotion = on;
        if (on)
        {
            Time.timeScale = slowTimeScale;
            UIManager.Instance.StartSlowFade();
        }
        else
        {
            Time.timeScale = 1;
            UIManager.Instance.EndSlowFade();
        }
    }
    public void SpawnEndGame()
    {
        if (IsSlowMotion)
        {
            SlowMotion(false);
        }
        UIManager.Instance.UpdateLastScoreText(Score);
        // A tie keeps the old best; the best score starts at 0 and lives only in memory.
        if (Score > _MaxScore)
        {
            _MaxScore = Score;
        }
        UIManager.Instance.UpdateMaxScoreText(_MaxScore);
        // The score is zeroed only after both texts have received it.
        Score = 0;
        UIManager.Instance.MainMenuIn();
    }
}
