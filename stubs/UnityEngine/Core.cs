// Stand-in for Unity's API (objects, components, lifecycle, coroutines): Unity can't run here. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Each component keeps its own copy of this name, taken when it is attached, so renaming
        /// one leaves the other unchanged here; in Unity a component's name is always its
        /// GameObject's name.
        /// </summary>
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null || o.destroyed);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name in this stub, whereas Unity's ToString also adds the object's type
        /// in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var go = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = go.CloneHierarchy(parent);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.components[go.components.IndexOf((Component)(Object)original)];
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static void Destroy(Object obj) { if (obj) Host.pendingDestroy.Add(obj); }
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).Cast<Object>().Concat(Host.components.Where(c => c is not Behaviour b || b.enabledValue).Where(c => c.gameObject.activeInHierarchy)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool activeSelfValue = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        GameObject(bool bare) { Host.objects.Add(this); }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.objects.Add(this);
            var rect = components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            foreach (var c in components) if (c != typeof(RectTransform) && c != typeof(Transform)) AddComponent(c);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined just compares false here, whereas Unity reports an error for
        /// an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && transform is not RectTransform)
            {
                var r = new RectTransform();
                r.CopyFrom(transform);
                r.gameObject = this;
                if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(transform)] = r;
                Host.components[Host.components.IndexOf(transform)] = r;
                components[0] = r;
                foreach (var ch in r.children) ch.parentT = r;
                return r;
            }
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            Attach(c);
            if (activeInHierarchy && c is Behaviour b) Host.Activate(b);
            return c;
        }
        void Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); Host.components.Add(c); }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        /// <summary>
        /// Walks up through inactive parents too and returns what it finds there, whereas Unity's
        /// call without includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
            return default;
        }
        /// <summary>
        /// Searches inactive children as well in this stub, unlike Unity, which by default returns
        /// only components on active GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var c = GetComponent(typeof(T));
            if (c != null) return (T)(object)c;
            foreach (var ch in transform.children) { var r = ch.gameObject.GetComponentInChildren<T>(); if (r != null) return r; }
            return default;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            var before = Hierarchy(this, false).Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            var changed = value ? Hierarchy(this, false).Where(g => g.activeInHierarchy).ToList() : before;
            foreach (var g in changed)
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed || g.activeInHierarchy != value) continue;
                    if (value) Host.Activate(b);
                    else { Host.StopCoroutines(b); if (b.enabledValue && b.awoken) Host.Send(b, "OnDisable"); }
                }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root, bool onlyActive)
        {
            yield return root;
            foreach (var ch in root.transform.children.ToList())
                if (!onlyActive || ch.gameObject.activeSelfValue)
                    foreach (var g in Hierarchy(ch.gameObject, onlyActive)) yield return g;
        }

        /// <summary>
        /// A method that no component has is silently skipped here, whereas Unity's default
        /// RequireReceiver option logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) Host.Send(c, methodName, value);
        }

        internal GameObject CloneHierarchy(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneObjects(this, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) Serializer.Remap(pair.Value, map);
            copy.transform.SetParent(parent, false);
            foreach (var g in Hierarchy(copy, onlyActive: true))
                if (g.activeInHierarchy) foreach (var b in g.components.OfType<Behaviour>().ToList()) Host.Activate(b);
            return copy;
        }
        static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true);
            go.name = src.name + (src.transform.parent == null || map.Count == 0 ? "(Clone)" : "");
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            foreach (var c in src.components)
            {
                var cc = c.CloneComponent();
                cc.gameObject = go;
                go.components.Add(cc);
                Host.components.Add(cc);
                map[c] = cc;
            }
            var t = go.transform;
            foreach (var ch in src.transform.children)
            {
                var chCopy = CloneObjects(ch.gameObject, map);
                chCopy.transform.parentT = t;
                t.children.Add(chCopy.transform);
            }
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // As Unity's Instantiate: a new instance, then the serialized fields copied over.
        internal virtual Component CloneComponent()
        {
            var c = (Component)Activator.CreateInstance(GetType(), true);
            foreach (var f in Serializer.Fields(GetType())) if (Serializer.Serialized(f)) f.SetValue(c, f.GetValue(this));
            c.name = name;
            if (c is Behaviour b) b.enabledValue = ((Behaviour)this).enabledValue;
            return c;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true, awoken, started;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Host.Activate(this);
                else if (awoken) Host.Send(this, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts the coroutine even when the GameObject is inactive, whereas Unity refuses and
        /// logs an error in that case.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(IEnumerator routine) => Host.coroutines.RemoveAll(c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Host.coroutines.Remove(routine);
        public void Invoke(string methodName, float time) =>
            Host.invokes.Add(new Host.Invocation { owner = this, time = Time.time + time, action = () => Host.Send(this, methodName) });
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Calls neither Awake nor OnEnable on the new instance, whereas Unity's CreateInstance
        /// runs both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = typeof(T).Name;
            Serializer.FillDefaults(o);
            return o;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new();
        internal Func<bool> waiting;
        internal bool done;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Write(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors go to the same log as plain lines with no level or mark, unlike
        /// Unity, which tags them as warnings and errors.
        /// </summary>
        public static void LogWarning(object message) => Host.Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Write(message?.ToString() ?? "Null");
    }

    // Fills null serialized fields with empty values, and remaps references when a hierarchy is copied,
    // as Unity's serializer does.
    internal static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        internal static bool Serialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;

        internal static void FillDefaults(object o)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (!Serialized(f) || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0)); // Unity leaves [,] arrays unserialized
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) f.SetValue(o, Activator.CreateInstance(t));
            }
        }

        internal static void Remap(object copy, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(copy.GetType()))
                if (Serialized(f)) f.SetValue(copy, Copy(f.GetValue(copy), map));
        }

        // A serialized value as the copy holds it: its own lists, arrays and events; objects of the copied
        // hierarchy point at their copies.
        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Copy(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Copy(e, map));
                    return nl;
                case Events.UnityEventBase e:
                    var ne = (Events.UnityEventBase)Activator.CreateInstance(v.GetType());
                    foreach (var d in e.persistent)
                        ne.persistent.Add(d.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
                    return ne;
                default:
                    return v;
            }
        }
    }

    // The host's part of the engine: the world of objects, frames and time. Tests and the example drive it.
    public static class Host
    {
        internal class Invocation { public MonoBehaviour owner; public float time; public Action action; }

        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Component> components = new();
        internal static readonly List<Object> pendingDestroy = new();
        internal static readonly List<Invocation> invokes = new();
        internal static readonly List<Coroutine> coroutines = new();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

        // Every Debug line, in order; the host may print them as they come.
        public static readonly List<string> Log = new();
        public static Action<string> OnLog;
        // Called when a scene load finishes with its build index: the host builds that scene's objects.
        public static Action<int> SceneLoaded;
        public const float FrameTime = 0.02f;

        // A fresh world; keepFiles keeps the persistent data folder, as a new run of the game would.
        public static void Reset(bool keepFiles = false)
        {
            // Destroyed as Unity unloads a scene, so scripts drop their static subscriptions.
            foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) Guard(() => DestroyNow(g));
            foreach (var g in objects) g.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            Log.Clear(); OnLog = null; SceneLoaded = null;
            InputSystem.InputAction.all.Clear();
            InputSystem.Gamepad.all.Clear();
            EventSystems.EventSystem.current = null;
            SceneManagement.SceneManager.Reset();
            Time.time = Time.deltaTime = 0; Time.timeScale = 1;
            Random.InitState(0);
            Application.Reset(keepFiles);
            Physics2D.Reset();
        }

        public static void Press(string action, object value = null) => Guard(() => InputSystem.InputAction.Press(action, value));
        public static void Release(string action) => Guard(() => InputSystem.InputAction.Release(action));

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            RunStarts();
            if (Time.timeScale > 0)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Time.time += FrameTime * Time.timeScale;
                foreach (var b in Live()) Send(b, "FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            RunStarts();
            foreach (var b in Live()) Send(b, "Update");
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && (c.waiting == null || !c.waiting())) Step(c);
            foreach (var i in invokes.Where(i => i.time <= Time.time + 0.00001f).ToList())
                if (invokes.Remove(i) && (i.owner is null || !i.owner.destroyed)) Guard(i.action);
            foreach (var b in Live()) Send(b, "LateUpdate");
            FlushDestroy();
            SceneManagement.SceneManager.Finish();
        }

        static IEnumerable<Behaviour> Live() =>
            components.OfType<Behaviour>().Where(b => !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy).ToList();

        static void RunStarts()
        {
            List<Behaviour> todo;
            while ((todo = components.OfType<Behaviour>().Where(b => !b.started && b.awoken && !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy).ToList()).Count > 0)
                foreach (var b in todo) { b.started = true; Send(b, "Start"); }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                bool active = g.activeInHierarchy;
                foreach (var go in GameObject.Hierarchy(g, false).ToList())
                    foreach (var c in go.components.ToList()) DestroyComponent(c, active && go.activeInHierarchy);
                foreach (var go in GameObject.Hierarchy(g, false).ToList()) { go.destroyed = true; objects.Remove(go); }
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (o is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                StopCoroutines(b);
                if (active && b.enabledValue && b.awoken) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }

        internal static void Send(Component target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                Guard(() => m.Invoke(target, new[] { arg }));
            else if ((m = FindMethod(target.GetType(), name, 0)) != null)
            {
                var r = Guard(() => m.Invoke(target, null));
                if (r is IEnumerator e && target is MonoBehaviour mb && name == "Start") StartCoroutine(mb, e);
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static object Guard(Func<object> f)
        {
            try { return f(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                return null;
            }
        }
        internal static void Guard(Action a) => Guard(() => { a(); return null; });

        internal static void Write(string line)
        {
            Log.Add(line);
            OnLog?.Invoke(line);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waiting = null;
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more = false;
                Guard(() => { more = top.MoveNext(); });
                if (!more) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator inner: c.stack.Push(inner); continue;
                    case WaitForSeconds w: { float until = Time.time + w.seconds; c.waiting = () => Time.time < until - 0.00001f; return; }
                    case Coroutine other: c.waiting = () => !other.done; return;
                    case AsyncOperation op: c.waiting = () => !op.isDone; return;
                    default: return;
                }
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Behaviour owner) => coroutines.RemoveAll(c => c.owner == owner);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
}
