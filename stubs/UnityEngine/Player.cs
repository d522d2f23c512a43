// A plain stand-in of the Unity player: frames with their messages and coroutines, scene loads,
// resources, time, input, the console and PlayerPrefs. Player holds the part that no script calls
// and that the program hosting the scripts drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>();
        internal static string activeScene = "", pendingScene;
        internal static int frame;

        /// <summary>
        /// Time moves only by this fixed step on each Frame call, so Time.time is frame/60 and
        /// deltaTime never changes, where Unity measures real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Where PlayerPrefs are kept.
        /// </summary>
        public static string PrefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        /// <summary>
        /// The objects of the loaded scenes.
        /// </summary>
        public static List<GameObject> Objects
        {
            get { return objects.ToList(); }
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void AddResource(string path, Object asset)
        {
            if (!resources.ContainsKey(path)) resources[path] = new List<Object>();
            resources[path].Add(asset);
        }

        /// <summary>
        /// Takes the object out of every scene: it gets no messages and is only cloned.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (var part in go.Tree())
            {
                part.prefab = true;
                objects.Remove(part);
            }
        }

        /// <summary>
        /// Runs one frame with the given keys held.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.previous = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            frame++;
            Time.time = frame * FrameTime;
            Time.deltaTime = FrameTime;

            // Frame itself sends only Awake, Start and Update; Unity's player loop also sends
            // messages such as FixedUpdate, LateUpdate and OnEnable, which this method never
            // calls.
            Awake(objects.ToList());
            var running = Behaviours().ToList();
            foreach (var behaviour in running.Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in running.Where(b => b.started && Runs(b)))
            {
                Send(behaviour, "Update");
            }
            Resume(false);
            Resume(true);

            foreach (var go in destroyQueue.ToList())
            {
                Remove(go);
            }
            destroyQueue.Clear();
            if (pendingScene != null) LoadPending();
        }

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.Where(o => !o.Root.dontDestroy).ToList())
            {
                Remove(go);
            }
            activeScene = name;
            Console.WriteLine("Scene: " + name);
            scenes[name]();
            Awake(objects.ToList());
        }

        static void Remove(GameObject go)
        {
            foreach (var part in go.Tree().ToList())
            {
                part.destroyed = true;
                objects.Remove(part);
            }
            go.transform.SetParent(null);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>());
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.dying && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Awake once, for the active objects among those given.
        /// </summary>
        internal static void Awake(IEnumerable<GameObject> gameObjects)
        {
            foreach (var go in gameObjects.Where(o => o.activeInHierarchy && !o.prefab).ToList())
            {
                foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls a message by name, public or not; an exception is printed and play goes on.
        /// </summary>
        internal static void Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                methods[key] = method;
            }
            try
            {
                method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                object wait = coroutine.routine.Current;
                bool ready = wait is WaitForEndOfFrame ? endOfFrame
                    : endOfFrame ? false
                    : wait is WaitForSeconds seconds ? Time.time >= coroutine.since + seconds.seconds
                    : wait is AsyncOperation operation ? operation.isDone
                    : coroutine.frame < frame;
                if (ready) Step(coroutine);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; it ends with its object.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (coroutine.owner == null) return;
            try
            {
                if (!coroutine.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            coroutine.frame = frame;
            coroutine.since = Time.time;
            coroutines.Add(coroutine);
        }

        /// <summary>
        /// The renderer's stand-in: the scene, its visible sprites back to front, and its texts.
        /// </summary>
        public static string Show()
        {
            var text = new StringBuilder("Scene " + activeScene + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s\n");
            var live = objects.Where(o => o.activeInHierarchy).ToList();
            var sprites = live.SelectMany(o => o.components.OfType<SpriteRenderer>()).Where(s => s.enabled && s.sprite != null);
            foreach (var s in sprites.OrderBy(s => s.sortingOrder))
            {
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.00}, {2:0.00}) {3} {4:0.00}", s.gameObject.name, s.transform.position.x, s.transform.position.y, s.sprite.name, s.color.a));
            }
            foreach (var o in live)
            {
                foreach (var c in o.components)
                {
                    string shown = c is TMPro.TMP_Text t ? t.text : c is UI.InputField f ? f.text : null;
                    if (shown != null) text.AppendLine("  " + o.name + ": " + shown.Replace("\n", "\n    "));
                }
            }
            return text.ToString();
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float since;
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path)
        {
            return Player.resources.TryGetValue(path, out var assets) ? assets.OfType<T>().ToArray() : new T[0];
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only nine keys exist here and they are numbered from zero, so their values differ from
        /// Unity's KeyCode, where Space, for example, is 32.
        /// </summary>
        Space, Escape, A, D, Q, R, S, W, Z
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !previous.Contains(key);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// These only write a prefixed line to standard output, while Unity's Debug also records
        /// the log type and a stack trace in its console and log file.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>
    /// Kept in Player.PrefsFile, one key and value a line, written at every change.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store such as the registry or a plist and writes
        /// them out on Save or on quit, not to a tab-separated text file.
        /// </summary>
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, string>();
                    if (File.Exists(Player.PrefsFile))
                    {
                        foreach (var line in File.ReadAllLines(Player.PrefsFile))
                        {
                            var parts = line.Split('\t');
                            prefs[parts[0]] = parts[1];
                        }
                    }
                }
                return prefs;
            }
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Prefs.TryGetValue(key, out string value) ? value : "";
        }

        public static float GetFloat(string key)
        {
            return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(Player.PrefsFile, Prefs.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Player.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Player.activeScene };
        }
    }
}
