/*
 * Runs once per new game. It publishes the score config statically and alternates between
 * replaying a stored leaderboard entry and a fresh run. It then sets the seed to match and loads
 * "Game".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewGameSetup : MonoBehaviour
{
    public WanScore.WanScoreConfig config;
    public static WanScore.WanScoreConfig Config { get; private set; }

    /// <summary>
    /// These are static so the alternation survives scene loads. The flag is flipped on every
    /// Awake.
    /// </summary>
    static bool nextGameReplay = true;
    public static int nextReplayIndex = -1;

    void Awake()
    {
        Config = config;

        GameSetup.CurrentReplay = null;
        // A new random index is drawn when none is set yet or this run is not a replay. The upper
        // bound is exclusive, so zero entries give 0.
        if (nextReplayIndex < 0 || !nextGameReplay)
        {
            nextReplayIndex = Random.Range(0, config.LastLoadedEntries.Length);
        }
        if (nextGameReplay && config.LastLoadedEntries.Length > 0)
        {
            WanScore.WanScoreEntry entry = config.LastLoadedEntries[nextReplayIndex];
            GameSetup.CurrentReplay = new ReplayData(entry.Metadata);
            GameSetup.CurrentReplay.Name = entry.ScreenName;
        }

        nextGameReplay = !nextGameReplay;

        // A valid replay reuses its seed so the same level is generated.
        if (GameSetup.CurrentReplay != null && GameSetup.CurrentReplay.Valid)
        {
            GameSetup.CurrentSeed = GameSetup.CurrentReplay.Seed;
        }
        else
        {
            GameSetup.SetRandomSeed();
        }
        SceneManager.LoadScene("Game");
    }

    public static void BumpNextReplay()
    {
        // Steps to the next entry with wraparound, for example from 2 to 0 with 3 entries, forces
        // a replay and restarts setup.
        nextReplayIndex = (nextReplayIndex + 1) % Config.LastLoadedEntries.Length;
        nextGameReplay = true;
        SceneManager.LoadScene("NewGameScene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
