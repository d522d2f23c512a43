// A plain stand-in of the Unity engine: objects, components and the transform hierarchy, with
// only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Set once the object is gone; it then compares equal to null, as Unity's fake null does.
        /// </summary>
        internal virtual bool Dead { get { return false; } }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.Dead;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The object and its children go at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // The cast throws for a component, whereas Unity's Destroy also takes a component and
            // then removes only that component.
            var go = (GameObject)obj;
            if (!go.dying)
            {
                go.dying = true;
                Player.destroyQueue.Add(go);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).dontDestroy = true;
        }

        /// <summary>
        /// Clones the tree with the serialized fields of its components, references into the tree
        /// pointing at the clones, and wakes the clone at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = Clone(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                {
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                            object value = field.GetValue(from);
                            // References leading outside the tree stay the same, so arrays and
                            // lists are shared with the original, whereas Unity gives the clone
                            // its own copies of serialized arrays and lists.
                            if (value != null && map.TryGetValue(value, out object mapped)) value = mapped;
                            field.SetValue(pair.Value, value);
                        }
                    }
                }
            }
            Player.Awake(clone.Tree());
            return clone;
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var go = new GameObject(original.name);
            go.activeSelf = original.activeSelf;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            go.transform.rotation = original.transform.rotation;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var component in original.components)
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, map).transform.SetParent(go.transform);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        public Transform transform { get; }
        internal List<Component> components = new List<Component>();
        internal bool dying, destroyed, dontDestroy, prefab;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal override bool Dead { get { return destroyed; } }

        /// <summary>
        /// A new object joins the active scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Player.objects.Add(this);
        }

        internal GameObject Root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.Root; }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform)
            {
                foreach (var go in child.gameObject.Tree()) yield return go;
            }
        }

        internal void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Nothing is woken here, whereas Unity's AddComponent calls Awake at once on an active
            // object.
            var component = new T();
            Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity's SetActive also calls OnEnable or OnDisable.
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        internal override bool Dead { get { return gameObject.Dead; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Itself first, then its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null) break;
                if (child.gameObject.activeSelf) found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    /// <summary>
    /// Position follows the parent by translation only; scale and rotation are the object's own.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                SetParent(value);
                position = world;
            }
        }

        /// <summary>
        /// Keeps the local position, which Unity's public SetParent does only with
        /// worldPositionStays set to false.
        /// </summary>
        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        /// <summary>
        /// Only direct children match; Unity's Transform.Find also follows paths such as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(child => child.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs to the first yield at once; the rest goes by the frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Player.Step(coroutine);
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var instance = new T();
            // Only OnEnable is sent, whereas Unity's CreateInstance calls Awake before it.
            Player.Send(instance, "OnEnable");
            return instance;
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
