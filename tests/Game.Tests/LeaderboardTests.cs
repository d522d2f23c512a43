/*
 * Plays games through the scenes and checks three things: that a death's score reaches the score
 * server and the menu's board, that a wrong secret key is refused and an unreachable server ends a
 * load, and that a replay is played back, whether it is listed or built by hand. Play's static
 * setup starts the server once, so every test shares it and loads its own scenes.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using WanScore;
using Xunit;

/// <summary>
/// Scores and replays through the example's scenes and the stand-in score server.
/// </summary>
public class LeaderboardTests
{
    /// <summary>
    /// A new player named in Menu plays a game of the given jumps and waits for the enemy.
    /// </summary>
    static int PlayAndDie(string name, int jumps)
    {
        Play.Load("Menu");
        Example.Config.SetRandomUniqueID();
        Play.Run("name " + name);
        Play.Game();
        for (int jump = 0; jump < jumps; jump++) Play.JumpUp();
        Play.Until(() => GhostBehaviour.i == null, 10f);
        return Mathf.RoundToInt(ScoreManager.Score);
    }

    static void Finish(IEnumerator routine)
    {
        // Drains the coroutine on the spot: whatever it yields is skipped rather than waited for,
        // so its steps run back to back.
        while (routine.MoveNext()) { }
    }

    [Fact]
    public void DeathIsSubmittedAndListedInMenu()
    {
        int score = PlayAndDie("Tester", 1);
        Play.Load("Menu");
        Play.Run("wait 0.1");
        string board = Play.Nearest("Scoreboard", Vector3.zero).GetComponent<TextMeshProUGUI>().text;
        // The board must open with its heading and hold, on some later line, this player's
        // highlighted row with a rank, the name and the exact score.
        Assert.Matches("^Global Highscore\n(.|\n)*\n<#fff300>#[0-9]+ Tester - " + score + "(\n|$)", board);
    }

    [Fact]
    public void WrongVerificationIsRefusedAndAFailedLoadEnds()
    {
        var config = ScriptableObject.CreateInstance<WanScoreConfig>();
        Example.Serialize(config, "_url", Play.Url);
        Example.Serialize(config, "gameId", "mystery");
        Example.Serialize(config, "secretKey", "wrong");
        config.SetRandomUniqueID();

        // Only the submit's printing is captured; the reload after it fetches the board, so the
        // refused score can be looked for.
        string output = Play.Printed(() => Finish(config.SubmitScoreCoroutine(999999, "")));
        Finish(config.ReloadScoresCoroutine());

        Assert.Contains("Error: WanScore: error: verification failed", output);
        Assert.DoesNotContain(config.LastLoadedEntries, entry => entry.Score == 999999);

        // Nothing listens on port 1.
        Example.Serialize(config, "_url", "http://127.0.0.1:1");
        Assert.Contains("Error: ", Play.Printed(() => Finish(config.ReloadScoresCoroutine())));
        Assert.False(config.LoadInProgress);
    }

    [Fact]
    public void ReplayGamePlaysTheSubmittedRun()
    {
        int score = PlayAndDie("Replayed", 2);
        int seed = GameSetup.CurrentSeed;
        Play.Load("Menu");
        Play.Run("wait 0.1");
        int index = Array.FindIndex(Example.Config.LastLoadedEntries, entry => entry.IsThisPlayer);

        Play.Game();
        NewGameSetup.nextReplayIndex = index - 1;
        Play.Run("press Z+R", "wait 0.1");

        Assert.Equal(seed, GameSetup.CurrentSeed);
        Assert.Equal("#" + (index + 1) + " Replayed (" + score + ")", Play.Nearest("Label", Vector3.zero).GetComponent<TextMeshPro>().text);
        Transform replay = Play.Nearest("ReplayGhost", Vector3.zero).transform;
        // (0, 4) and then (0, 8) are where two straight-up jumps land, so the replayed ghost must
        // pass both within the given seconds.
        Play.Until(() => Vector3.Distance(replay.position, new Vector3(0f, 4f, 0f)) < 0.3f, 8f);
        Play.Until(() => Vector3.Distance(replay.position, new Vector3(0f, 8f, 0f)) < 0.3f, 3f);

        // A run recorded at a higher frame rate: (0, 4) is due between two frames here.
        var fast = new WanSerializer();
        // The fields are written in this order: format 3, the seed, a name and a float, then x, y,
        // z and a time for each point.
        fast.WriteInt(3);
        fast.WriteInt(seed);
        fast.WriteString("Fast");
        fast.WriteFloat(8f);
        foreach (var (y, time) in new[] { (0f, 0.51f), (4f, 0.525f), (8f, 3f) })
        {
            fast.WriteFloat(0f);
            fast.WriteFloat(y);
            fast.WriteFloat(0f);
            fast.WriteFloat(time);
        }
        GameSetup.CurrentReplay = new ReplayData(fast.ToString());
        Play.Load("Game");
        replay = Play.Nearest("ReplayGhost", Vector3.zero).transform;
        // 150 frames, 2.5 s, take the replay well past 0.525 s, and it must never sink more than
        // 0.1 below y = 0 while catching up.
        for (int frame = 0; frame < 150; frame++)
        {
            Player.Frame();
            Assert.True(replay.position.y > -0.1f);
        }
    }
}
