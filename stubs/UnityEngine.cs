// Stand-in for the Unity engine's object model (namespace UnityEngine): scene objects, transforms,
// prefabs and Instantiate, Destroy, the script life cycle, coroutines, simulated time and scene
// reload. Nothing is rendered and no physics or animation runs: the start program steps the frames.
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

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// Copies the whole tree, points references into the original tree at their copies, places
        /// the copy and makes it active.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.active = false;
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always made active, unlike Unity, where a clone of an inactive original
            // stays inactive.
            copy.SetActive(true);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (Component c in original.components.Skip(1))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Scripts keep their public fields, the engine's components all their plain values; a
        /// collection made by the constructor is not shared with the original.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // For scripts only public fields are copied, unlike Unity, which also copies
                // private fields marked SerializeField. Values that are neither objects, arrays,
                // strings nor value types, such as lists, are not copied at all and keep what the
                // new instance's constructor made, unlike Unity, which copies a serialized list.
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engine ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    object value = f.GetValue(from);
                    if (value is Object o)
                    {
                        f.SetValue(to, map.TryGetValue(o, out Object mapped) ? mapped : o);
                    }
                    else if (value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object mapped))
                            {
                                copy.SetValue(mapped, i);
                            }
                        }
                        f.SetValue(to, copy);
                    }
                    else if (value == null || value is string || value.GetType().IsValueType)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the object with its children at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            Engine.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(GameObject obj)
        {
            obj.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, kept, destroyed;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.loading)
            {
                Engine.Enable(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public bool CompareTag(string tag)
        {
            // Plain string comparison: an unknown tag simply does not match, unlike Unity, which
            // throws for a tag not defined in the project.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivation reaches what was active in the hierarchy before it, activation what is after.
            var changed = was ? Subtree().Where(o => o.activeInHierarchy).ToList() : null;
            active = value;
            if (was != activeInHierarchy && !Engine.loading)
            {
                changed = changed ?? Subtree().Where(o => o.activeInHierarchy).ToList();
                foreach (MonoBehaviour b in changed.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                {
                    if (value)
                    {
                        Engine.Enable(b);
                    }
                    else
                    {
                        Engine.Disable(b);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the scripts' method of that name on this object, as the engine delivers a contact
        /// or a press.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script has is silently ignored, unlike Unity, which by default
            // logs an error when a message has no receiver.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(b, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.Active().FirstOrDefault(o => o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag just finds nothing, unlike Unity, which throws.
            return Engine.Active().Where(o => o.tag == tag).ToArray();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Subtree()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    /// <summary>
    /// The world position is the parent's position plus the local one; rotations keep what is set.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// rotation and eulerAngles are separate fields that never update each other, unlike Unity,
        /// where they describe one rotation.
        /// </summary>
        public Vector3 eulerAngles;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    Engine.roots.Remove(gameObject);
                }
                // Setting the parent keeps the local position, so the world position moves with
                // the new parent, unlike Unity, where assigning parent keeps the world position.
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Engine.roots.Add(gameObject);
                }
            }
        }

        public Vector3 position
        {
            // The parent's rotation and scale are ignored, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var c = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Advance();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f, realtimeSinceStartup;
    }

    /// <summary>
    /// The engine's player loop, stepped by the start program one frame at a time.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static bool loading;
        static double fixedTime;
        static int frame;

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            Func<bool> ready;

            public void Advance()
            {
                if (!routine.MoveNext())
                {
                    coroutines.Remove(this);
                    return;
                }
                int started = frame;
                float at = Time.time, realAt = Time.realtimeSinceStartup;
                switch (routine.Current)
                {
                    case WaitForSeconds w:
                        ready = () => Time.time >= at + w.seconds;
                        break;
                    case WaitForSecondsRealtime w:
                        ready = () => Time.realtimeSinceStartup >= realAt + w.seconds;
                        break;
                    default:
                        ready = () => frame > started;
                        break;
                }
            }

            public bool Ready => ready();
        }

        /// <summary>
        /// Every object active in the hierarchy, roots first.
        /// </summary>
        public static IEnumerable<GameObject> Active()
        {
            return roots.ToList().Where(o => o.active).SelectMany(o => o.Subtree()).Where(o => o.activeInHierarchy && !o.destroyed);
        }

        /// <summary>
        /// Builds a scene with its scripts asleep, then wakes the active ones in creation order.
        /// </summary>
        public static void Build(Action build)
        {
            loading = true;
            int first = behaviours.Count;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (MonoBehaviour b in behaviours.Skip(first).ToList())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Enable(b);
                }
            }
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            coroutines.RemoveAll(c => c.owner == b);
            Call(b, "OnDisable");
        }

        internal static void Call(MonoBehaviour b, string method, object value = null)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                try
                {
                    m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>
        /// Checked lazily, so a script hidden or destroyed earlier in the same pass is skipped.
        /// </summary>
        static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.ToList().Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Start for the scripts not started yet, as at the beginning of a frame, before its input.
        /// </summary>
        public static void StartPending()
        {
            List<MonoBehaviour> pending;
            while ((pending = Running().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in pending.Where(b => !b.started && b.gameObject.activeInHierarchy))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        /// <summary>
        /// One frame: Start for scripts not started yet, FixedUpdate at steps of fixedDeltaTime of
        /// scaled time, Update, coroutines, then the objects destroyed during the frame.
        /// </summary>
        public static void Step()
        {
            StartPending();
            frame++;
            Time.realtimeSinceStartup += FrameTime;
            float scaled = FrameTime * Time.timeScale;
            fixedTime += scaled;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running().Where(b => b.started))
                {
                    Call(b, "FixedUpdate");
                }
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            foreach (MonoBehaviour b in Running().Where(b => b.started))
            {
                Call(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && c.Ready)
                {
                    c.Advance();
                }
            }
            foreach (GameObject o in doomed.ToList())
            {
                DestroyNow(o);
            }
            doomed.Clear();
        }

        internal static void DestroyNow(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj.activeInHierarchy)
            {
                obj.SetActive(false);
            }
            foreach (GameObject o in obj.Subtree().ToList())
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                {
                    Call(b, "OnDestroy");
                }
                o.destroyed = true;
                behaviours.RemoveAll(b => b.gameObject == o);
            }
            obj.transform.parent = null;
            roots.Remove(obj);
        }

        /// <summary>
        /// Back to the state of a new process.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            fixedTime = 0;
            frame = 0;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            PlayerPrefs.values.Clear();
            Input.heldTouch = null;
            Input.mouseHeld = false;
            Input.keyUp = null;
            Application.platform = RuntimePlatform.Android;
            Application.quitting = false;
            Random.InitState(0);
            Social.achievements.Clear();
            Social.scores.Clear();
            Social.localUser.authenticated = false;
            SceneManagement.SceneManager.scenes.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The builders of the scenes by index, registered by the start program.
        /// </summary>
        public static readonly List<Action> scenes = new List<Action>();

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, then builds the scene again.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // The old scene is destroyed and the new one built at once, within this call, unlike
            // Unity, which loads the scene in the next frame.
            foreach (GameObject o in Engine.roots.Where(o => !o.kept).ToList())
            {
                Engine.DestroyNow(o);
            }
            Engine.Build(scenes[sceneBuildIndex]);
        }
    }
}
