// A stand-in for the game engine: the frame loop, messages, coroutines, cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static int s_Order;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time, int frame)> s_Invokes = new List<(MonoBehaviour, string, float, int)>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        internal static int s_PendingScene = -1;
        internal static int s_ActiveScene;

        internal static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) MarkDestroyed(go);
            s_Objects.Clear(); s_Roots.Clear(); s_Behaviours.Clear(); s_Colliders.Clear();
            s_Routines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear(); s_Scenes.Clear();
            s_PendingScene = -1; s_ActiveScene = 0;
            Physics.s_Overlaps.Clear();
        }

        internal static IEnumerable<GameObject> AllObjects() => s_Objects.ToArray();
        internal static void Register(GameObject go) { s_Objects.Add(go); s_Roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            c.m_Order = ++s_Order;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (c is Collider col) s_Colliders.Add(col);
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return s_Methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return;
            Call(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>An exception thrown by a script is logged and the frame goes on.</summary>
        internal static void Call(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            if (!(c is MonoBehaviour b)) return;
            Send(b, "Awake");
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy && !b.m_Live) SetLive(b, true);
        }

        internal static void SetLive(Behaviour b, bool live)
        {
            if (b.m_Live == live) return;
            b.m_Live = live;
            if (b is MonoBehaviour mb) Send(mb, live ? "OnEnable" : "OnDisable");
        }

        static List<Component> Subtree(GameObject go)
        {
            var list = new List<Component>();
            void Walk(Transform t) { list.AddRange(t.gameObject.m_Components); foreach (var c in t.m_Children.ToArray()) Walk(c); }
            Walk(go.transform);
            return list.OrderBy(c => c.m_Order).ToList();
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var c in Subtree(go))
            {
                if (c.m_Destroyed) continue;
                if (active)
                {
                    if (!c.gameObject.activeInHierarchy) continue;
                    if (!c.m_Awoken) Awaken(c);
                    else if (c is Behaviour b && b.m_Enabled) SetLive(b, true);
                }
                else
                {
                    if (c is Behaviour b) SetLive(b, false);
                    if (c is MonoBehaviour mb) StopRoutines(mb);
                }
            }
        }

        // ---- serialized fields and cloning ----
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == typeof(Engine).Assembly;
                    if (f.IsNotSerialized || f.IsInitOnly || (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.Name.Contains("k__BackingField") && !engineType) continue;
                    yield return f;
                }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static void InitSerializedCollections(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (IsList(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var srcRoot = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (src, dst) in pairs)
            {
                foreach (var f in SerializedFields(src.GetType()))
                    if (Copyable(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
                if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
                InitSerializedCollections(dst);
            }
            AddRoot(root);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            root.m_ActiveSelf = false;
            root.SetActive(srcRoot.activeSelf);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            s_Objects.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static bool Copyable(Type t)
        {
            if (t.IsArray) return Copyable(t.GetElementType());
            if (IsList(t)) return Copyable(t.GetGenericArguments()[0]);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                   || t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when IsList(v.GetType()):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
                default: return v;
            }
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object o) { if (o && !s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }

        internal static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && c) DestroyComponent(c);
                else o.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b) SetLive(b, false);
            if (c is MonoBehaviour mb) { StopRoutines(mb); if (mb.m_Awoken) Send(mb, "OnDestroy"); }
            c.gameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            Forget(c);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (!go) return;
            var comps = Subtree(go);
            foreach (var c in comps.OfType<Behaviour>()) SetLive(c, false);
            foreach (var c in comps.OfType<MonoBehaviour>()) { StopRoutines(c); if (c.m_Awoken) Send(c, "OnDestroy"); }
            var t = go.transform;
            if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (var c in go.m_Components) { c.m_Destroyed = true; Forget(c); }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            s_Roots.Remove(go);
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
            if (c is Collider col) s_Colliders.Remove(col);
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var co in s_Routines.Where(r => r.m_Owner == owner).ToArray()) { co.m_Done = true; s_Routines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            co.m_WaitFor = null; co.m_EndOfFrame = false; co.m_ResumeTime = 0;
            co.m_ResumeFrame = Time.frameCount + 1;
            bool moved = false;
            Call(() => moved = co.m_Stack.Peek().MoveNext());
            if (co.m_Done) return;
            if (!moved) { co.m_Done = true; s_Routines.Remove(co); return; }
            switch (co.m_Stack.Peek().Current)
            {
                case WaitForSeconds w: co.m_ResumeTime = Time.time + w.m_Seconds; break;
                case WaitForEndOfFrame _: co.m_EndOfFrame = true; co.m_ResumeFrame = Time.frameCount; break;
                case Coroutine c: co.m_WaitFor = c; break;
            }
        }

        static bool Due(Coroutine co) => !co.m_Done && !co.m_EndOfFrame && co.m_ResumeFrame <= Time.frameCount
                                          && Time.time >= co.m_ResumeTime - 1e-5f && (co.m_WaitFor == null || co.m_WaitFor.m_Done);

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => s_Invokes.Add((owner, method, Time.time + delay, Time.frameCount));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(i => i.owner == owner && i.method == method);

        static void RunRoutinesAndInvokes()
        {
            foreach (var co in s_Routines.ToArray()) if (Due(co)) Step(co);
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.frame >= Time.frameCount || Time.time < inv.time - 1e-5f) continue;
                s_Invokes.Remove(inv);
                if (!inv.owner) continue;
                var m = inv.owner.GetType().GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(() => m.Invoke(inv.owner, null));
            }
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            for (int pass = 0; pass < 10; pass++)
            {
                var due = s_Behaviours.Where(b => b.m_Live && !b.m_Started).ToArray();
                if (due.Length == 0) break;
                foreach (var b in due) if (b.m_Live && !b.m_Started && !b.m_Destroyed) { b.m_Started = true; Send(b, "Start"); }
            }
            // Triggers are checked once each frame, just before Update, and no FixedUpdate message
            // is ever sent. Unity runs physics and FixedUpdate on its own fixed timestep, which
            // may run zero or several times in one frame.
            Physics.UpdateTriggers();
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started && !b.m_Destroyed) Send(b, "Update");
            RunRoutinesAndInvokes();
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started && !b.m_Destroyed) Send(b, "LateUpdate");
            foreach (var co in s_Routines.Where(r => r.m_EndOfFrame).ToArray()) if (!co.m_Done) Step(co);
            ProcessDestroys();
            if (s_PendingScene >= 0) { int s = s_PendingScene; s_PendingScene = -1; LoadNow(s); }
            Input.EndFrame();
        }

        /// <summary>Destroys every root not kept, builds the scene the host registered, then sends OnLevelWasLoaded.</summary>
        internal static void LoadNow(int index)
        {
            foreach (var root in s_Roots.ToArray()) if (!root.m_Persistent) DestroyNow(root);
            s_ActiveScene = index;
            if (s_Scenes.TryGetValue(index, out var build)) build();
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy) Send(b, "OnLevelWasLoaded", index);
            ProcessDestroys();
        }
    }

    /// <summary>The host's side: what the engine does that no script calls.</summary>
    public static class EngineHost
    {
        /// <summary>Exceptions thrown out of scripts, logged as the engine does.</summary>
        public static List<Exception> Exceptions => Debug.s_Exceptions;

        /// <summary>Clears every object, scene and setting, for a fresh start.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.EndFrame();
            Input.touchSupported = false;
            Input.deviceOrientation = DeviceOrientation.Unknown;
            Screen.Reset();
            QualitySettings.SetQualityLevel(0);
            Debug.s_Exceptions.Clear();
        }

        /// <summary>What a scene holds: the builder creates its objects when the scene loads.</summary>
        public static void RegisterScene(int buildIndex, Action build) => Engine.s_Scenes[buildIndex] = build;
        /// <summary>Loads a scene at once, as the engine does when the game starts.</summary>
        public static void Start(int buildIndex) => Engine.LoadNow(buildIndex);
        public static void Frame() => Engine.Frame();
        public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }
        public static void Seconds(float seconds) { float end = Time.time + seconds - 1e-4f; while (Time.time < end) Engine.Frame(); }

        static void Send<T>(GameObject target, Vector2 position, Action<T, EventSystems.PointerEventData> call)
        {
            if (!target.activeInHierarchy) return;
            var data = new EventSystems.PointerEventData(null) { position = position, pressPosition = position };
            foreach (var h in target.GetComponents<T>()) Engine.Call(() => call(h, data));
        }
        public static void PointerDown(GameObject target, Vector2 position = default) => Send<EventSystems.IPointerDownHandler>(target, position, (h, d) => h.OnPointerDown(d));
        public static void PointerUp(GameObject target, Vector2 position = default) => Send<EventSystems.IPointerUpHandler>(target, position, (h, d) => h.OnPointerUp(d));
        public static void EndDrag(GameObject target) => Send<EventSystems.IEndDragHandler>(target, default, (h, d) => h.OnEndDrag(d));
        /// <summary>A press and release over the object, then the click.</summary>
        public static void Click(GameObject target, Vector2 position = default)
        {
            PointerDown(target, position);
            PointerUp(target, position);
            Send<EventSystems.IPointerClickHandler>(target, position, (h, d) => h.OnPointerClick(d));
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>The host's fixed step.</summary>
        public static float deltaTime { get; set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        internal static void Reset() { time = 0; frameCount = 0; deltaTime = 1f / 60f; }
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath { get; set; } = ".";
    }

    public static class Debug
    {
        internal static readonly List<Exception> s_Exceptions = new List<Exception>();
        /// <summary>Where the log goes; set by the host.</summary>
        public static System.IO.TextWriter Output { get; set; } = Console.Error;
        public static void Log(object message) => Output.WriteLine(message);
        public static void LogError(object message) => Output.WriteLine("Error: " + message);
        public static void LogException(Exception e) { s_Exceptions.Add(e); Output.WriteLine("Exception: " + e); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        /// <summary>The display's own mode; set by the host.</summary>
        public static Resolution currentResolution { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        /// <summary>
        /// Width, height and fullScreen change at once here, whereas in Unity a SetResolution call
        /// takes effect only when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset()
        {
            SetResolution(1280, 720, false);
            currentResolution = new Resolution { width = 1920, height = 1080 };
            orientation = ScreenOrientation.AutoRotation;
            autorotateToPortrait = autorotateToPortraitUpsideDown = true;
        }
        static Screen() => Reset();
    }

    public static class QualitySettings
    {
        static int s_Level;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => s_Level = index;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.s_PendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.s_ActiveScene };
    }
}
