/*
 * Score lives only in memory, while BestScore is read from and written to PlayerPrefs. Start
 * broadcasts both values once so listeners show their starting state.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The score of the current run and the best score, kept between runs.
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
    private const string BestScorePrefName = "BestScore";

    public UnityEvent<int> OnScoreChange = new UnityEvent<int>();
    public UnityEvent<int> OnBestScoreChange = new UnityEvent<int>();

    public int Score { get; private set; }

    public int BestScore
    {
        get { return PlayerPrefs.GetInt(BestScorePrefName); }
        private set { PlayerPrefs.SetInt(BestScorePrefName, value); }
    }

    private void Start()
    {
        OnScoreChange.Invoke(Score);
        OnBestScoreChange.Invoke(BestScore);
    }

    public void AddScore(int amount)
    {
        Score += amount;
        OnScoreChange.Invoke(Score);

        // The best score rises only when strictly beaten, and its event fires only then.
        if (Score > BestScore)
        {
            BestScore = Score;
            OnBestScoreChange.Invoke(BestScore);
        }
    }

    public void ResetScore()
    {
        Score = 0;
        OnScoreChange.Invoke(Score);
    }
}
