using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The jobs, played through the example's scenes with keys.
/// </summary>
public class SceneTests
{
    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void StartReachesMenuKeepingTheJukebox()
    {
        SceneManager.LoadScene("First");
        string output = Play.Run("wait 0.1");
        Assert.Contains("Scene: Menu", output);
        Assert.True(SoundJukebox.i != null);
    }

    [Fact]
    public void MenuJumpGoesThroughNewGameSceneToGame()
    {
        Play.Load("Menu");
        Play.Aim(0f);
        string output = Play.Run("press Space", "wait 0.8");
        Assert.Equal(2, Play.Nearest("StartGravestone", Vector3.zero).GetComponent<GravestoneBehaviour>().Health);
        Assert.Equal("stone_jump", Play.Nearest("FirstGravestone", Vector3.zero).GetComponent<SpriteRenderer>().sprite.name);
        Play.Run("wait 1");
        Assert.True(GhostBehaviour.i.GetComponent<SpriteRenderer>().color.a < 0.5f);

        output += Play.Run("wait 1");
        // The house sound comes first, and then NewGameScene and Game are loaded back to back.
        Assert.Matches("Sound: house\n(.|\n)*Scene: NewGameScene\nScene: Game\n", output);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void IntroShowsTheEnemyThenTheCameraFollowsTheGhost()
    {
        Play.Load("NewGameScene");
        Play.Run("wait 1");
        Transform camera = Camera.main.transform;
        Assert.True(CameraBehaviour.CutscenePlaying);
        Assert.False(GhostBehaviour.i.Arrow.activeSelf);
        // During the intro the camera sits about 2 above the enemy; afterwards it sits about 2
        // above the ghost, which hasn't left the origin meanwhile.
        Assert.True(Mathf.Abs(camera.position.y - EnemyBehaviour.i.transform.position.y - 2f) < 0.5f);
        Assert.Equal(Vector3.zero, GhostBehaviour.i.transform.position);

        Play.Run("wait 3");
        Assert.False(CameraBehaviour.CutscenePlaying);
        Assert.True(GhostBehaviour.i.Arrow.activeSelf);
        Assert.True(Mathf.Abs(camera.position.y - GhostBehaviour.i.transform.position.y - 2f) < 0.5f);
    }

    [Fact]
    public void JumpUpLandsOnTheNextStone()
    {
        Play.Game();
        Play.Aim(0f);
        Play.Run("press Space", "wait 0.15");
        Assert.Equal(GhostBehaviour.GhostState.Moving, GhostBehaviour.i.CurrentState);
        // The score is already past 1 while the ghost is still in the air, 0.15 s after the press.
        Assert.True(ScoreManager.Score > 1f);

        Play.Until(() => GhostBehaviour.i.CurrentState == GhostBehaviour.GhostState.Stopped, 1f);
        Play.Run("wait 0.5");
        // (0, 4) is the first stone above the start, and landing there leaves it at 2 health with
        // the matching sprite.
        GameObject stone = Play.Nearest("Gravestone", new Vector3(0f, 4f, 0f));
        Assert.True(Vector3.Distance(new Vector3(0f, 4f, 0f), GhostBehaviour.i.transform.position) < 0.1f);
        Assert.Equal(2, stone.GetComponent<GravestoneBehaviour>().Health);
        Assert.Equal("stone_a_2", stone.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void FlyingTooLongOrTooFarSidewaysKills()
    {
        // Nothing is below or left of the menu's ghost: down it flies for MoveLifetime, left to maxX.
        foreach (var (degrees, seconds) in new[] { (180f, 4f), (90f, 1.4f) })
        {
            Play.Load("Menu");
            Play.Aim(degrees);
            Play.Run("press Space");
            int frames = 0;
            for (; GhostBehaviour.i != null && frames < 600; frames++) Player.Frame();
            // Frames are capped at 600, which is 10 s, and the tolerance of 0.1 s is six frames
            // either side.
            Assert.InRange(frames / 60f, seconds - 0.1f, seconds + 0.1f);
        }
    }

    [Fact]
    public void ChestAddsItsScore()
    {
        Play.Game();
        GameObject prefab = Resources.LoadAll<GameObject>("Presets").Select(p => p.transform.Find("Chest")).First(c => c != null).gameObject;
        GameObject chest = null;
        // Copies are made one frame apart, up to 100 tries, until one is still not null after its
        // frame.
        for (int tries = 0; chest == null && tries < 100; tries++)
        {
            chest = Object.Instantiate(prefab);
            Player.Frame();
        }
        // At (0, 2) the chest lies halfway along the straight jump to the next stone, so the jump
        // passes through it.
        chest.transform.position = new Vector3(0f, 2f, 0f);

        Play.Aim(0f);
        string output = Play.Run("press Space", "wait 0.4");
        Assert.Contains("Sound: chest", output);
        Assert.True(chest == null);
        Assert.True(ScoreManager.Score >= 50f);
    }

    static string[] Level(int seed)
    {
        GameSetup.CurrentSeed = seed;
        Play.Load("Game");
        // After the intro, Z+Q and holding W for 8 s fly the ghost up through many presets, and
        // the root clones sorted by height are the level's pieces in order.
        Play.Run("wait 2.5", "press Z+Q", "hold W 8");
        return Player.Objects.Where(o => o.transform.parent == null && o.name.EndsWith("(Clone)"))
            .OrderBy(o => o.transform.position.y).Select(o => o.name).ToArray();
    }

    [Fact]
    public void PresetsRepeatForOneSeedWithTheEndChunkAtGrowingGaps()
    {
        string[] level = Level(7);
        Assert.Equal(level, Level(7));
        // End chunks at 2, 6 and 11 leave three and then four pieces between them.
        Assert.Equal(new[] { 2, 6, 11 }, Enumerable.Range(0, level.Length).Where(i => level[i] == "EndChunk(Clone)"));
    }

    [Fact]
    public void EndHouseMovesTheGhostToTeleport()
    {
        Play.Game();
        // After four jumps up, the fifth jump is the one that must reach the house.
        for (int jump = 0; jump < 4; jump++) Play.JumpUp();
        Play.Aim(0f);
        string output = Play.Run("press Space", "wait 3");
        Vector3 teleport = Play.Nearest("Teleport", GhostBehaviour.i.transform.position).transform.position;
        Assert.Contains("Sound: house", output);
        Assert.True(Vector3.Distance(teleport, GhostBehaviour.i.transform.position) < 0.1f);
        Assert.True(teleport.y > 20f);
        Assert.True(GhostBehaviour.i.enabled && EnemyBehaviour.i.enabled);
        Assert.Equal(1f, GhostBehaviour.i.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void EnemyCatchesAWaitingGhostAndItsDistanceShowsOffScreen()
    {
        Play.Game();
        GameObject distance = Play.Nearest("Distance", Vector3.zero);
        Assert.False(distance.activeSelf);
        // The distance label is hidden at first and appears once cheat flight has taken the ghost
        // far from the enemy.
        Play.Run("press Z+Q", "hold W 3");
        Assert.True(distance.activeSelf);
        Assert.Matches("^[0-9]+m$", distance.GetComponent<TextMeshPro>().text);

        Play.Game();
        // In a fresh game with no key pressed, the enemy reaches the ghost within 6 s, and the
        // ghost is then gone.
        string output = Play.Run("wait 6");
        Assert.Contains("Sound: lose", output);
        Assert.True(GhostBehaviour.i == null);
    }

    [Fact]
    public void DeathLoadsNewGameSceneThenGameKeepingTheBest()
    {
        Play.Game();
        Play.JumpUp();
        float best = System.Math.Max(ScoreManager.BestScore, ScoreManager.Score);
        string output = Play.Run("wait 8");
        Assert.Matches("Sound: lose\n(.|\n)*Scene: NewGameScene\nScene: Game\n", output);
        Assert.Equal(0f, ScoreManager.Score);
        Assert.Equal(best, ScoreManager.BestScore);
        Assert.Equal(best, PlayerPrefs.GetFloat("mystery_bestscore"));
    }

    [Fact]
    public void CheatFlightFreezesTheEnemy()
    {
        Play.Game();
        Vector3 enemy = EnemyBehaviour.i.transform.position;
        Play.Run("press Z+Q", "hold W 1");
        Assert.True(GhostBehaviour.i.transform.position.y > 5f);
        Assert.Equal(enemy, EnemyBehaviour.i.transform.position);
    }

    [Fact]
    public void EscapeGoesToMenu()
    {
        Play.Game();
        Assert.Contains("Scene: Menu", Play.Run("press Escape"));
    }
}
