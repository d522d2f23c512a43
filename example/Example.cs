// The start: does what the Unity editor's scenes and assets would for the game's scripts (blank
// placeholder art, assets, prefabs and the four scenes they name) on the Unity stand-in, loads
// First and plays the commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WanScore;

/// <summary>
/// Builds the game's assets, prefabs and scenes through Player, then drives the game with typed
/// commands. Setup must run before Run, because Run steps Player frames and reads the fields that
/// Setup and the Menu builder fill.
/// </summary>
public static class Example
{
    /// <summary>
    /// The secret the score server is started with.
    /// </summary>
    public const string Secret = "ghosts";

    /// <summary>
    /// Created and filled in Setup before any scene is built. The Menu and NewGameScene builders
    /// hand this same instance to their scripts, and the "name" command writes its ScreenName.
    /// </summary>
    public static WanScoreConfig Config;
    /// <summary>
    /// Null until the Menu builder runs. InputField is a UnityEngine.Object, so the == null test in
    /// Run is also true once its GameObject is marked destroyed; "name" therefore only works while
    /// that object lives.
    /// </summary>
    static InputField nameField;
    /// <summary>
    /// Made once in Setup and shared by every object the scene builders create, so all ghosts, on
    /// every load, refer to the same Wanimation assets.
    /// </summary>
    static Wanimation ghostIdle, ghostMove, replayIdle, replayMove, enemyIdle;
    /// <summary>
    /// Two sets of four sprites: stone_a_0 to stone_a_3 and stone_b_0 to stone_b_3. Every stone
    /// made by Stone gets this same array.
    /// </summary>
    static GravestoneSprite[] stoneSprites;

    static void Main(string[] args)
    {
        // With no argument, the config points at port 5080 on this machine.
        Setup(args.Length > 0 ? args[0] : "http://localhost:5080");
        string line;
        // Console.ReadLine gives null at the end of input, which ends the loop and the program.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Makes the assets, prefabs and scenes, then loads First.
    /// </summary>
    public static void Setup(string url)
    {
        // For example, "ghost_idle" with 2 frames at 4 fps gets the sprites ghost_idle_0 and
        // ghost_idle_1.
        ghostIdle = Animation("ghost_idle", 2, 4f);
        ghostMove = Animation("ghost_move", 2, 8f);
        replayIdle = Animation("replay_idle", 2, 4f);
        replayMove = Animation("replay_move", 2, 8f);
        enemyIdle = Animation("enemy_idle", 2, 4f);
        stoneSprites = new[] { "stone_a", "stone_b" }.Select(set =>
        {
            var sprites = ScriptableObject.CreateInstance<GravestoneSprite>();
            sprites.sprites = Art(set, 4);
            return sprites;
        }).ToArray();
        // The clips hold nothing but their names, registered under the "Sounds" path.
        foreach (var sound in new[] { "jump", "lose", "chest", "house" })
        {
            Player.AddResource("Sounds", new AudioClip { name = sound });
        }

        // Unity fills the asset's serialized fields from the asset file.
        Config = ScriptableObject.CreateInstance<WanScoreConfig>();
        // Serialize reaches these private fields by reflection, so the names must match
        // WanScoreConfig's fields exactly or Serialize throws.
        Serialize(Config, "_url", url);
        Serialize(Config, "gameId", "mystery");
        Serialize(Config, "secretKey", Secret);

        // Preset builds each preset whole and makes it a prefab before it is registered here.
        Player.AddResource("Presets", Preset("ChestPreset", ChestPreset));
        Player.AddResource("Presets", Preset("SwampPreset", SwampPreset));
        // The end chunk sits at the origin, and its children are placed relative to it: House at
        // (0, 4), Teleport and End at (0, 10).
        GameObject endChunk = Prefab("EndChunk");
        GameObject house = Make("House", 0f, 4f, endChunk.transform, "house");
        house.AddComponent<EndHouseBehaviour>().FadeTime = 1f;
        Detector(house, 1f);
        Make("Teleport", 0f, 10f, endChunk.transform);
        Make("End", 0f, 10f, endChunk.transform);
        Player.MakePrefab(endChunk);

        // Each scene is given as a builder of its objects. The builders read the fields filled
        // above, so those fields must all be set before any scene is loaded.
        Player.AddScene("First", () =>
        {
            var jukebox = new GameObject("SoundJukebox");
            jukebox.AddComponent<AudioSource>();
            jukebox.AddComponent<SoundJukebox>();
            jukebox.AddComponent<DontDestroyOnLoad>();
            // First holds only the jukebox and a ChangeSceneOnStart that names Menu.
            new GameObject("ChangeSceneOnStart").AddComponent<ChangeSceneOnStart>().SceneName = "Menu";
        });
        Player.AddScene("Menu", () =>
        {
            var first = Make("FirstGravestone", 0f, -4f, null, "stone_start").AddComponent<FirstGravestoneBehaviour>();
            first.jumpSprite = Art("stone_jump");
            first.Proximity = 1.5f;
            // Ghost makes its object at the origin. Moving it to (0, -4), onto the first
            // gravestone, also moves its ArrowCenter and Arrow children, because a child's
            // position follows its parent's.
            Ghost(true).transform.position = new Vector3(0f, -4f, 0f);
            // The gravestone at the origin carries a ChangeSceneOnGravestone that names
            // NewGameScene.
            Stone("StartGravestone", 0f, 0f, null).AddComponent<ChangeSceneOnGravestone>().SceneName = "NewGameScene";
            Stone("Gravestone", -4f, 1f, null);
            // AddComponent returns the text component, and .gameObject leads back to the same
            // object, so ScoreboardText is added beside it.
            Make("Scoreboard", 0f, 0f, null).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<ScoreboardText>().config = Config;
            // Kept in the static field so that the "name" command can reach the field.
            nameField = Make("NameField", 0f, 0f, null).AddComponent<InputField>();
            nameField.gameObject.AddComponent<SetInputName>().config = Config;
            Make("BestScore", 0f, 0f, null).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<ScoreDisplay>().BestScore = true;
        });
        Player.AddScene("NewGameScene", () =>
        {
            // NewGameScene holds nothing but a NewGameSetup with the shared config.
            new GameObject("NewGameSetup").AddComponent<NewGameSetup>().config = Config;
        });
        Player.AddScene("Game", () =>
        {
            Stone("StartGravestone", 0f, 0f, null);
            Ghost(false);

            // The enemy starts 12 units below the start gravestone and the ghost, which both sit
            // at the origin.
            GameObject enemy = Make("Enemy", 0f, -12f, null, "enemy_idle_0");
            var chase = enemy.AddComponent<EnemyBehaviour>();
            chase.Speed = 1.5f;
            chase.TurboSpeed = 5f;
            chase.TurboStart = 12f;
            chase.TurboEnd = 6f;
            chase.idle = enemyIdle;
            enemy.AddComponent<Wanimator>();
            Detector(enemy, 0.8f);
            enemy.AddComponent<KillPlayer>();

            GameObject camera = Make("Main Camera", 0f, 0f, null);
            // The camera sits 10 units back on z, so children made under it start from (0, 0,
            // -10).
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // In the Camera class, a size of 8 means a half height of 8 units and, at 1920 by
            // 1080, a half width of about 14.2.
            camera.AddComponent<Camera>().orthographicSize = 8f;
            var follow = camera.AddComponent<CameraBehaviour>();
            follow.speed = 3f;
            follow.offset = new Vector3(0f, 2f, 0f);
            // Made at the camera's position plus (0, -7), which is (0, -7, -10). Adding 10 on z on
            // the next line puts it at (0, -7, 0).
            GameObject enemyArrow = Make("EnemyArrow", 0f, -7f, camera.transform);
            enemyArrow.transform.position += new Vector3(0f, 0f, 10f);
            var arrow = enemyArrow.AddComponent<EnemyArrow>();
            arrow.ShowDistance = 10f;
            arrow.HideDistance = 8f;
            // The distance text is a child of the arrow, at the arrow's own position.
            Make("Distance", 0f, 0f, enemyArrow.transform).AddComponent<TextMeshPro>();

            var spawner = new GameObject("PresetSpawner").AddComponent<PresetSpawner>();
            // The spawner gets the end chunk prefab built in Setup, not a copy of it.
            spawner.endGameobject = endChunk;
            spawner.presetsPerEndFirst = 2;
            spawner.presetsPerEnd = 4;
            spawner.minDistance = 20f;

            GameObject replay = Make("ReplayGhost", 0f, 0f, null, "replay_idle_0");
            // An alpha of 0.5 draws the replay ghost half see-through.
            replay.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            var replayPlayer = replay.AddComponent<ReplayPlayer>();
            replayPlayer.idle = replayIdle;
            replayPlayer.move = replayMove;
            replay.AddComponent<Wanimator>();
            // The label sits one unit above the replay ghost.
            Make("Label", 0f, 1f, replay.transform).AddComponent<TextMeshPro>();

            Make("Score", 0f, 0f, null).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<ScoreDisplay>();
            Make("BestScore", 0f, 0f, null).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<ScoreDisplay>().BestScore = true;
        });

        // Loading First starts the chain of scenes; one frame is played before the first command
        // is read.
        SceneManager.LoadScene("First");
        Player.Frame();
    }

    /// <summary>
    /// Plays one typed command.
    /// </summary>
    public static void Run(string line)
    {
        // Splitting into at most two parts keeps the rest whole, so "name Big Ghost" gives the
        // command "name" and the text "Big Ghost". An empty line gives one empty word, which
        // matches no case.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            // A command that matches no case, or a break from "name", falls out of the switch to
            // the usage line.
            switch (words[0])
            {
                case "wait": Frames(rest, new KeyCode[0]); return;
                case "press": Player.Frame(Keys(rest)); return;
                // "hold Space 0.5" holds Space for half a second. With the time missing,
                // keysAndTime[1] throws IndexOutOfRangeException and the usage line is printed.
                case "hold":
                    string[] keysAndTime = rest.Split(' ');
                    Frames(keysAndTime[1], Keys(keysAndTime[0]));
                    return;
                case "name":
                    // The Menu scene's field sets the name when an edit ends.
                    if (nameField == null) break;
                    // Writing the text does not end an edit, so the name is also put into Config
                    // directly on the next line.
                    nameField.text = rest;
                    Config.ScreenName = rest;
                    return;
                case "show": Console.Write(Player.Show()); return;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
        }
        // Reached by any unknown command, by "name" outside Menu, or by a bad key name or number
        // caught above.
        Console.WriteLine("Commands: wait SECONDS | press KEYS | hold KEYS SECONDS | name TEXT (in Menu) | show; KEYS like Space or Z+R");
    }

    static void Frames(string seconds, KeyCode[] keys)
    {
        // Seconds become whole frames, rounded to the nearest, with the same keys held in each
        // one. With a frame time of 0.02 s, "wait 0.5" plays 25 frames; a time of half a frame or
        // less, or a negative one, plays none.
        int frames = (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Player.FrameTime);
        for (int f = 0; f < frames; f++)
        {
            Player.Frame(keys);
        }
    }

    static KeyCode[] Keys(string names)
    {
        // Names joined by "+" are parsed case-insensitively, so "z+r" gives Z and R. An unknown
        // name throws ArgumentException, which Run catches.
        return names.Split('+').Select(name => Enum.Parse<KeyCode>(name, true)).ToArray();
    }

    /// <summary>
    /// Sets a serialized private field of an asset, as Unity does when it loads the asset.
    /// </summary>
    public static void Serialize(object asset, string field, object value)
    {
        // Only non-public instance fields are found. For a wrong name, GetField gives null and the
        // SetValue call throws NullReferenceException.
        asset.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, value);
    }

    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    static Sprite[] Art(string name, int count)
    {
        // For example, Art("tree", 2) gives sprites named tree_0 and tree_1, each carrying only
        // its name.
        return Enumerable.Range(0, count).Select(i => Art(name + "_" + i)).ToArray();
    }

    static Wanimation Animation(string name, int frames, float fps)
    {
        var animation = ScriptableObject.CreateInstance<Wanimation>();
        animation.sprites = Art(name, frames);
        animation.FPS = fps;
        return animation;
    }

    static GameObject Make(string name, float x, float y, Transform parent, string sprite = null)
    {
        var go = new GameObject(name);
        // The parent is set first, while the object is still at the origin, and the position is
        // then set in world terms, so the object ends up at (x, y) relative to the parent. House,
        // made at (0, 4) under the end chunk at the origin, lands at (0, 4, 0).
        go.transform.parent = parent;
        go.transform.position = (parent == null ? Vector3.zero : parent.position) + new Vector3(x, y, 0f);
        // Without a sprite name, no SpriteRenderer is added.
        if (sprite != null) go.AddComponent<SpriteRenderer>().sprite = Art(sprite);
        return go;
    }

    static void Detector(GameObject go, float proximity)
    {
        go.AddComponent<PlayerDetector>().Proximity = proximity;
    }

    static GameObject Prefab(string name, string sprite = null)
    {
        // The prefab is made and registered at the origin, before any children are added under it.
        GameObject go = Make(name, 0f, 0f, null, sprite);
        Player.MakePrefab(go);
        return go;
    }

    static GameObject Stone(string name, float x, float y, Transform parent)
    {
        // A new stone shows stone_a_3, the last sprite of the first set, and has a health of 3.
        GameObject go = Make(name, x, y, parent, "stone_a_3");
        var stone = go.AddComponent<GravestoneBehaviour>();
        stone.Health = 3;
        stone.sprites = stoneSprites;
        Detector(go, 1f);
        go.AddComponent<Order>();
        return go;
    }

    static GhostBehaviour Ghost(bool menuMode)
    {
        GameObject go = Make("Ghost", 0f, 0f, null, "ghost_idle_0");
        var ghost = go.AddComponent<GhostBehaviour>();
        ghost.idle = ghostIdle;
        ghost.move = ghostMove;
        ghost.rotateSpeed = 60f;
        ghost.arrowDistance = 1f;
        ghost.moveSpeed = 10f;
        ghost.snapSpeed = 10f;
        ghost.MenuMode = menuMode;
        // The menu's flights score nothing.
        ghost.ScorePerSecond = menuMode ? 0f : 10f;
        ghost.ArrowCenter = Make("ArrowCenter", 0f, 0f, go.transform);
        // The arrow starts one unit below the ghost, the same distance that arrowDistance is
        // given.
        ghost.Arrow = Make("Arrow", 0f, -1f, go.transform, "arrow");
        go.AddComponent<Wanimator>();
        go.AddComponent<Order>();
        return ghost;
    }

    /// <summary>
    /// A preset: two stones straight up, with "End" on the second where the next one starts.
    /// </summary>
    static GameObject Preset(string name, Action<Transform> fill)
    {
        // Children go in this order: the two stones, whatever fill adds, then End, all placed
        // relative to the preset root at the origin.
        GameObject preset = Make(name, 0f, 0f, null);
        Stone("Gravestone", 0f, 4f, preset.transform);
        Stone("Gravestone", 0f, 8f, preset.transform);
        fill(preset.transform);
        Make("End", 0f, 8f, preset.transform);
        Player.MakePrefab(preset);
        return preset;
    }

    /// <summary>
    /// A chest between the start and the first stone, and a path beside them.
    /// </summary>
    static void ChestPreset(Transform preset)
    {
        GameObject chest = Make("Chest", 0f, 2f, preset, "chest");
        chest.AddComponent<ChestBehaviour>().ScoreOnPickup = 50f;
        Detector(chest, 0.75f);
        chest.AddComponent<Order>();
        GameObject path = Make("Path", -5f, 5f, preset, "path_area");
        path.transform.localScale = new Vector3(2f, 6f, 1f);
        // PathTile is a prefab of its own, outside the preset's tree, so when the preset is cloned
        // with Instantiate, the Path keeps pointing at this one prefab rather than at a copy.
        path.AddComponent<Path>().path = Prefab("PathTile", "path");
    }

    /// <summary>
    /// A killer off to the right, a swamp on the left and a spawned tree.
    /// </summary>
    static void SwampPreset(Transform preset)
    {
        GameObject killer = Make("Skull", 3f, 6f, preset, "skull");
        Detector(killer, 0.75f);
        killer.AddComponent<KillPlayer>();
        GameObject swampArea = Make("Swamp", -6f, 4f, preset, "swamp_area");
        // The swamp area at (-6, 4) is scaled to 4 by 3.
        swampArea.transform.localScale = new Vector3(4f, 3f, 1f);
        var swamp = swampArea.AddComponent<Swamp>();
        swamp.n = Art("swamp_n", 3);
        swamp.c = Art("swamp_c", 3);
        swamp.s = Art("swamp_s", 3);
        swamp.detail = Art("swamp_detail");
        swamp.swamp = Prefab("SwampTile", "swamp");
        // Tree, like SwampTile above, is a root prefab outside the preset, so every clone of the
        // preset shares it. The TreeSpawner at (5, 2) in the preset holds it as its Prefab.
        GameObject tree = Prefab("Tree", "tree_0");
        tree.AddComponent<RandomSprite>().sprites = Art("tree", 2);
        tree.AddComponent<SpawnedPrefab>();
        tree.AddComponent<Order>();
        Make("TreeSpawner", 5f, 2f, preset).AddComponent<PrefabSpawner>().Prefab = tree;
    }
}
