/*
 * Checks the pieces the game rests on without loading a scene: replay data surviving a write and a
 * read, the serializer's failure values, the parsing of score rows, the cleaning of screen names
 * and the keeping of the best score in PlayerPrefs. A module initializer points PlayerPrefs at a
 * fresh temporary file before any test runs.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using WanScore;
using Xunit;

// The stand-in's frames and scenes are one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestPrefs
{
    [ModuleInitializer]
    internal static void UseTemporaryPrefs()
    {
        // GetTempFileName creates an empty file, so PlayerPrefs starts with no keys and the tests
        // never touch the prefs file kept beside the program.
        Player.PrefsFile = System.IO.Path.GetTempFileName();
    }
}

/// <summary>
/// The rules the jobs rest on, with no scene.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ReplayDataReadsBackWhatItWrote()
    {
        var replay = new ReplayData(42, "Casper");
        replay.AddPos(new Vector3(1f, 2f, 0f));
        replay.AddPos(new Vector3(0f, 4f, 0f));
        replay.Score = 12.5f;

        var read = new ReplayData(replay.ToString());

        Assert.True(read.Valid);
        Assert.Equal((42, "Casper", 12.5f), (read.Seed, read.Name, read.Score));
        Assert.Equal(new Vector3(1f, 2f, 0f), read.CurrentTarget);
        read.Progress();
        Assert.Equal(new Vector3(0f, 4f, 0f), read.CurrentTarget);
        read.Progress();
        Assert.True(float.IsInfinity(read.CurrentTarget.x));

        var otherFormat = new WanSerializer();
        otherFormat.WriteInt(2);
        otherFormat.WriteInt(42);
        // Format 2 is refused, while the replays built in LeaderboardTests start with 3.
        Assert.False(new ReplayData(otherFormat.ToString()).Valid);
    }

    [Fact]
    public void SerializerGivesFailureValuesOnShortOrBadInput()
    {
        // Text that isn't base64 gives each reader its own failure value rather than an exception.
        var bad = new WanSerializer("not base64!");
        Assert.Equal(int.MinValue, bad.ReadInt());
        Assert.True(float.IsNaN(bad.ReadFloat()));
        Assert.Equal("STRING COULDNT BE PARSED BY WANSERIALIZER", bad.ReadString());
        Assert.False(bad.ReadBool());
        Assert.Equal(0, bad.ReadByte());

        var cut = new WanSerializer();
        cut.WriteInt(10);
        cut.WriteByte(65);
        cut.WriteBool(true);
        // The int 10 with only two bytes after it, read back as a string, must fail as unfinished
        // instead of running past the end.
        Assert.Equal("STRING DIDNT END PROPERLY IN WANSERIALIZER", new WanSerializer(cut.ToString()).ReadString());
        Assert.Equal(int.MinValue, new WanSerializer(new byte[] { 1, 2, 3 }).ReadInt());
        Assert.Equal(int.MinValue, cut.ReadInt());
    }

    static string Row(params string[] fields)
    {
        // Each field is base64-encoded and the fields are joined by single spaces, the row form
        // ParseEntries is given here.
        return string.Join(" ", fields.Select(WanScoreConfig.Base64Encode));
    }

    [Fact]
    public void ParseEntriesSkipsShortRowsAndEmptiesBadFields()
    {
        // Ann's row has all five fields and Bob's only three, so his row is dropped; the third row
        // keeps its score 7, but its non-base64 name becomes empty and its unparsable date becomes
        // DateTime.MinValue.
        string input = Row("Ann", "true", "2026-01-02 10:00:00", "120", "meta") + "\n"
            + Row("Bob", "false", "2026-01-02 10:00:00") + "\n"
            + "!!! " + Row("false", "yesterday", "7", "") + "\n";

        WanScoreEntry[] entries = WanScoreHelper.ParseEntries(input);

        Assert.Equal(2, entries.Length);
        Assert.Equal(("Ann", true, new DateTime(2026, 1, 2, 10, 0, 0), 120, "meta"),
            (entries[0].ScreenName, entries[0].IsThisPlayer, entries[0].Timestamp, entries[0].Score, entries[0].Metadata));
        Assert.Equal(("", false, DateTime.MinValue, 7), (entries[1].ScreenName, entries[1].IsThisPlayer, entries[1].Timestamp, entries[1].Score));
    }

    [Fact]
    public void ScreenNameKeepsLettersAndDigitsUpTo64()
    {
        var config = ScriptableObject.CreateInstance<WanScoreConfig>();
        config.ScreenName = "Ca sp-er_2!";
        Assert.Equal("Casper2", config.ScreenName);
        config.ScreenName = new string('x', 70) + "!";
        Assert.Equal(new string('x', 64), config.ScreenName);
        // A new instance shows the 64 x's set above, so the name outlives the instance it was set
        // on.
        Assert.Equal(new string('x', 64), ScriptableObject.CreateInstance<WanScoreConfig>().ScreenName);
    }

    [Fact]
    public void BestScoreIsKeptInPlayerPrefsAcrossResetScore()
    {
        // Scores go on top of whatever best earlier tests left, so every check is relative to it.
        ScoreManager.ResetScore();
        float best = ScoreManager.BestScore;
        ScoreManager.AddScore(best + 10f);
        ScoreManager.ResetScore();
        ScoreManager.AddScore(1f);
        ScoreManager.ResetScore();

        Assert.Equal(0f, ScoreManager.Score);
        Assert.Equal(best + 10f, ScoreManager.BestScore);
        Assert.Equal(best + 10f, PlayerPrefs.GetFloat("mystery_bestscore"));
    }
}
