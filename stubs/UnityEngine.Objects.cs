// Stand-in for the Unity engine (not the real thing): objects, components, transforms and the
// player loop that runs them, in virtual game time so the same input gives the same run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>A destroyed object tests false, as Unity's objects do.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object x, Object y) => x ? ReferenceEquals(x, y) : !y;
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Only a GameObject or a component can be copied; Unity's Instantiate also copies other
        /// objects such as materials.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Player.Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            Player.Remap(copy, map);
            Player.Awaken(copy);
            return (T)map[original];
        }

        public static void Destroy(Object o)
        {
            // Takes effect at once; Unity destroys the object only after the current Update loop,
            // so it stays usable until then.
            if (o is GameObject go)
            {
                Player.DestroyTree(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (o is not null)
            {
                o.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object o)
        {
            (o as GameObject ?? (o as Component).gameObject).keptOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Player.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public override string ToString() => name;

        internal object MemberwiseCopy() => MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        bool _activeSelf = true;

        public Transform transform { get; }

        /// <summary>Naming RectTransform among the components makes it a UI object.</summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.Register(this);
            foreach (Type t in componentTypes.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent when an object is shown; Unity also sends OnEnable and OnDisable,
        /// which nothing here calls.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Player.Show("[" + name + "] " + (value ? "shown" : "hidden"));
            if (value)
            {
                Player.Awaken(this);
            }
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Player.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => _parent;

        /// <summary>
        /// Only position and rotation are kept; Unity's SetParent with worldPositionStays also
        /// keeps the world scale as far as it can.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
        }

        Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        /// <summary>Moves along the object's own axes, or the world's.</summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.World ? translation : rotation * translation; }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

        /// <summary>A direct child by name.</summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// What Unity's player does with a scene: once it is built and wired, Load calls every Awake,
    /// then each frame runs Start for new scripts, FixedUpdate at fixed steps of game time, Update
    /// and the coroutines. Awake of later objects runs as they are made or shown.
    /// </summary>
    public static class Player
    {
        /// <summary>One frame of real time; at a time scale of 1 it holds one physics step.</summary>
        public const float FrameSeconds = 0.02f;

        public static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTimeOwed;
        static bool loaded;

        /// <summary>Set by SceneManager.LoadScene; the start decides what to do with it.</summary>
        public static string RequestedScene;

        /// <summary>Prints what the player would see or hear, once the scene runs.</summary>
        public static void Show(string line)
        {
            if (loaded)
            {
                Console.WriteLine(line);
            }
        }

        /// <summary>Drops the running scene, keeping what DontDestroyOnLoad kept, before another is built.</summary>
        public static void Unload()
        {
            foreach (GameObject go in Objects.Where(g => !g.keptOnLoad && g.transform.parent == null).ToList())
            {
                DestroyTree(go);
            }
            // Coroutines of kept objects stop too; Unity lets those on DontDestroyOnLoad objects
            // run on across the load.
            routines.Clear();
            loaded = false;
            RequestedScene = null;
            // Resets the time scale and held input, which Unity keeps across scene loads.
            Time.timeScale = 1f;
            Input.Clear();
        }

        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in Objects.ToList())
            {
                Awaken(go);
            }
        }

        /// <summary>Takes an object out of the scene, to be used as a prefab for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                Objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            return go;
        }

        public static void Frame()
        {
            foreach (MonoBehaviour b in live())
            {
                if (started.Add(b))
                {
                    send(b, "Start");
                }
            }
            fixedTimeOwed += FrameSeconds * Time.timeScale;
            while (fixedTimeOwed >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in live())
                {
                    send(b, "FixedUpdate");
                }
            }
            Time.deltaTime = FrameSeconds * Time.timeScale;
            foreach (MonoBehaviour b in live())
            {
                if (started.Contains(b))
                {
                    send(b, "Update");
                }
            }
            // Coroutines step even while their object is hidden; Unity stops a behaviour's
            // coroutines when its object is deactivated.
            foreach (Coroutine c in routines.ToList())
            {
                step(c);
            }
            Input.EndFrame();
        }

        static List<MonoBehaviour> live() =>
            behaviours.Where(b => !b.destroyed && b.enabled && awoken.Contains(b) && b.gameObject.activeInHierarchy).ToList();

        static void send(MonoBehaviour b, string message)
        {
            if (b.destroyed)
            {
                return;
            }
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                m = messages[key] = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the script's exception, ending the run; Unity logs such an exception
                // and goes on with the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && Objects.Contains(c.gameObject))
            {
                behaviours.Add(b);
                if (loaded && c.gameObject.activeInHierarchy && awoken.Add(b))
                {
                    send(b, "Awake");
                }
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (!loaded)
            {
                return;
            }
            foreach (Transform t in go.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviours.Contains(b) && awoken.Add(b))
                    {
                        send(b, "Awake");
                    }
                }
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            go.transform.SetParent(null, false);
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b)
                    {
                        behaviours.Remove(b);
                        routines.RemoveAll(r => r.owner == b);
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            if (source.transform is RectTransform)
            {
                copy.components.Remove(t);
                t = new RectTransform { gameObject = copy };
                copy.components.Add(t);
                map[source.transform] = t;
            }
            t.SetParent(parent, false);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            copy.SetActiveSilently(source.activeSelf);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // Copies fields shallowly, so arrays and lists stay shared with the original and
                // fields Unity would not serialize are copied too; Unity's Instantiate gives the
                // copy its own serialized data.
                var cc = (Component)c.MemberwiseCopy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, t, map);
            }
            return copy;
        }

        /// <summary>Points references inside a copied object, events included, at the copies.</summary>
        internal static void Remap(GameObject copy, Dictionary<Object, Object> map)
        {
            foreach (Component c in copy.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).ToList())
            {
                for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                        else if (value is Events.UnityEvent e)
                        {
                            f.SetValue(c, e.CopyFor(map));
                        }
                    }
                }
                Added(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            step(c);
            if (c.stack.Count > 0)
            {
                routines.Add(c);
            }
            return c;
        }

        /// <summary>Runs a coroutine to its next plain yield; a nested IEnumerator runs at once.</summary>
        static void step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                // Any other yielded value, a Coroutine included, waits one frame; Unity waits for
                // a yielded Coroutine to finish.
                return;
            }
            routines.Remove(c);
        }
    }
}
