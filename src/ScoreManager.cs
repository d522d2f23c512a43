/*
 * Tracks the current score and a best score that is loaded lazily from PlayerPrefs. The best is
 * written back only by SaveScore, which ResetScore calls before zeroing.
 */
using UnityEngine;

public static class ScoreManager
{
    public static float Score { get; private set; }

    private static string bestScoreKey = "mystery_bestscore";
    /// <summary>
    /// NaN marks "not loaded yet"; a missing key is created as 0.
    /// </summary>
    private static float bestScore = float.NaN;
    public static float BestScore {
        get
        {
            if (float.IsNaN(bestScore))
            {
                if (!PlayerPrefs.HasKey(bestScoreKey))
                {
                    PlayerPrefs.SetFloat(bestScoreKey, 0);
                }
                bestScore = PlayerPrefs.GetFloat(bestScoreKey);
            }
            return bestScore;
        }
        private set 
        {
            bestScore = value;
        }
    }

    public static void AddScore(float value)
    {
        Score += value;
        // Raises the best only in memory; it persists when SaveScore runs.
        if (BestScore < Score)
        {
            BestScore = Score;
        }
    }
    public static void SaveScore()
    {
        if (Score > BestScore)
        {
            BestScore = Score;
        }
        PlayerPrefs.SetFloat(bestScoreKey, BestScore);
    }
    public static void ResetScore()
    {
        SaveScore();
        Score = 0;
    }
}
