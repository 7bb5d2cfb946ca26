// Stand-in for the Unity engine's object model and frame loop: objects, components, the script
// lifecycle, coroutines, invokes, Instantiate's copy and the change of scene. Plain data only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return EngineLoop.Copy(original); }
        public static void Destroy(Object obj) { EngineLoop.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) { ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        private bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            // Calls the method on every script of the object, enabled or not, and does nothing
            // when none has it; Unity's SendMessage, left at its default option, logs an error
            // when no component receives the message.
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) EngineLoop.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string t) { return gameObject.tag == t; }
    }

    /// <summary>
    /// Position in the world; a child keeps its offset from its parent and moves with it. Rotation
    /// and scale are plain values of this transform alone.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
                EngineLoop.ActivityChanged(gameObject, was);
            }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Adds the angles axis by axis; Unity composes the two rotations, which agrees with this
        /// sum when both turn about the same single axis but not in general.
        /// </summary>
        public void Rotate(Vector3 eulers) { rotation = Quaternion.Euler(rotation.eulerAngles + eulers); }
    }

    public class Behaviour : Component
    {
        private bool on = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (awoken && gameObject.activeInHierarchy) EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return on && !destroyed && gameObject.activeInHierarchy; } }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)EngineLoop.Call(this, methodName)); }
        public void Invoke(string methodName, float time) { EngineLoop.Schedule(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.Cancel(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.Cancel(this, methodName); }
    }

    public static class Time
    {
        /// <summary>
        /// Always the fixed step of 0.02 seconds, in Update as in FixedUpdate; in Unity it is the
        /// frame's real duration during Update.
        /// </summary>
        public static float deltaTime { get { return EngineLoop.step; } }
        public static float fixedTime { get { return (float)EngineLoop.now; } }
    }

    public class AsyncOperation
    {
        internal Action scene;
        public bool allowSceneActivation = true;
    }

    /// <summary>
    /// The frame loop that Unity runs: Start, FixedUpdate, Update, invokes and coroutines, LateUpdate,
    /// then the end of the frame (destroys and the change of scene), at a fixed step.
    /// </summary>
    public static class EngineLoop
    {
        public const float step = 0.02f;
        internal static double now;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> waking = new List<MonoBehaviour>();
        private static readonly List<AudioSource> sounding = new List<AudioSource>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int holding;
        internal static Action pendingScene;
        internal static AsyncOperation pendingAsync;

        private class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double due;
            public float repeat = -1f;
            public bool dead;
        }

        public static IReadOnlyList<GameObject> Objects { get { return objects; } }

        /// <summary>
        /// Makes objects the way a scene load does: their scripts wake (Awake, OnEnable) only after
        /// the builder has made them all and filled their fields, and then their audio sources play.
        /// </summary>
        public static void Build(Action builder)
        {
            holding++;
            try { builder(); }
            finally
            {
                if (--holding == 0)
                {
                    var list = waking.ToArray();
                    waking.Clear();
                    foreach (var m in list) Wake(m);
                    var sources = sounding.ToArray();
                    sounding.Clear();
                    foreach (var a in sources) if (!a.destroyed && a.gameObject.activeInHierarchy) a.Activated();
                }
            }
        }

        /// <summary>Destroys every object, kept ones included, and clears the loop.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent is null).ToArray()) DestroyNow(go);
            objects.Clear(); scripts.Clear(); timers.Clear(); destroyQueue.Clear(); waking.Clear(); sounding.Clear();
            pendingScene = null; pendingAsync = null; now = 0;
        }

        public static void Step()
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                var m = scripts[i];
                if (!m.started && m.awoken && m.isActiveAndEnabled)
                {
                    m.started = true;
                    if (Call(m, "Start") is IEnumerator routine) StartRoutine(m, routine);
                }
            }
            // Each step runs FixedUpdate exactly once before Update; Unity may run FixedUpdate
            // several times or not at all in a frame, depending on the time that has passed.
            Each("FixedUpdate");
            Each("Update");
            foreach (var t in timers.ToArray())
            {
                if (t.dead || t.due > now + 1e-6) continue;
                if (t.owner.destroyed) { t.dead = true; continue; }
                if (t.routine != null) Advance(t);
                else
                {
                    if (t.repeat < 0f) t.dead = true; else t.due += Math.Max(t.repeat, step);
                    Call(t.owner, t.method);
                }
            }
            timers.RemoveAll(t => t.dead);
            Each("LateUpdate");
            Input.EndFrame();
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                pendingScene = pendingAsync.scene;
                pendingAsync = null;
            }
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                foreach (var go in objects.Where(o => o.transform.parent is null && !o.keep).ToArray()) DestroyNow(go);
                Build(scene);
            }
            now += step;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0; i--) Step();
        }

        /// <summary>Sends a message such as OnApplicationFocus to every awake script.</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (var m in scripts.ToArray()) if (m.awoken && m.isActiveAndEnabled) Call(m, methodName, args);
        }

        private static void Each(string methodName)
        {
            foreach (var m in scripts.ToArray()) if (m.started && m.isActiveAndEnabled) Call(m, methodName);
        }

        internal static object Call(Component c, string methodName, params object[] args)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, methodName, args.Length), out var mi))
            {
                for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == methodName);
                    mi = found.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? found.FirstOrDefault(x => x.GetParameters().Length == 0);
                }
                methods[(type, methodName, args.Length)] = mi;
            }
            if (mi == null) return null;
            try { return mi.Invoke(c, mi.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Added(Component c)
        {
            if (c is AudioSource a && holding > 0) sounding.Add(a);
            if (!(c is MonoBehaviour m)) return;
            scripts.Add(m);
            if (holding > 0) waking.Add(m); else Wake(m);
        }

        private static void Wake(MonoBehaviour m)
        {
            if (m.destroyed || m.awoken || !m.gameObject.activeInHierarchy) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (was != go.activeInHierarchy) Toggle(go, !was);
        }

        private static void Toggle(GameObject go, bool on)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m.destroyed) continue;
                if (on)
                {
                    if (!m.awoken) { if (holding == 0) Wake(m); }
                    else if (m.enabled) Call(m, "OnEnable");
                }
                else if (m.awoken && m.enabled)
                {
                    Call(m, "OnDisable");
                    foreach (var t in timers) if (t.owner == m && t.routine != null) t.dead = true;
                }
            }
            if (on && holding == 0) foreach (var a in go.components.OfType<AudioSource>().ToArray()) a.Activated();
            foreach (var child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Toggle(child.gameObject, on);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is MonoBehaviour m && m.awoken && m.isActiveAndEnabled) Call(m, "OnDisable");
                Forget(c);
                return;
            }
            if (go.activeInHierarchy) Toggle(go, false);
            MarkDestroyed(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (var c in go.components.ToArray()) Forget(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            if (c is MonoBehaviour m)
            {
                scripts.Remove(m);
                foreach (var t in timers) if (t.owner == m) t.dead = true;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var t = new Timer { owner = owner, routine = routine };
            timers.Add(t);
            Advance(t);
            return new Coroutine();
        }

        private static void Advance(Timer t)
        {
            bool more;
            try { more = t.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { t.dead = true; return; }
            // Anything yielded other than WaitForSeconds, another coroutine or IEnumerator
            // included, resumes the routine one step later; Unity waits for a yielded coroutine to
            // finish before resuming.
            t.due = now + (t.routine.Current is WaitForSeconds w ? w.seconds : step);
        }

        internal static void Schedule(MonoBehaviour owner, string methodName, float time, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = methodName, due = now + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (var t in timers)
                if (t.owner == owner && t.routine == null && (methodName == null || t.method == methodName)) t.dead = true;
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components. Script fields that
        /// Unity serializes (public or [SerializeField]) are copied, and references to objects
        /// inside the original, in fields, arrays and lists, point at the copy's own objects.
        /// </summary>
        internal static T Copy<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            });
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.SetActive(source.activeSelf);
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var n = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in source.transform.children.ToArray()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized) continue;
                    // Apart from the remapping, each value is copied as it stands, so a field
                    // holding a plain class instance or a dictionary shares one instance between
                    // original and copy; Unity copies serializable classes by value and leaves
                    // fields whose type it cannot serialize, such as dictionaries, uncopied.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mine) ? mine : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>The program registers the builder of each scene, by build index and by name.</summary>
        public static void Register(int index, string name, Action builder)
        {
            builders[index.ToString()] = builders[name] = builder;
        }

        /// <summary>
        /// A name or index never registered throws KeyNotFoundException here; Unity logs an error
        /// that the scene cannot be loaded and keeps the current scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.pendingScene = builders[sceneBuildIndex.ToString()]; }
        public static void LoadScene(string sceneName) { EngineLoop.pendingScene = builders[sceneName]; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.pendingAsync = new AsyncOperation { scene = builders[sceneName] };
        }
    }
}
