// Stand-in for Unity's player loop: the loaded scene, lifecycle messages, coroutines, frames,
// Instantiate's hierarchy clone and the output a phone would show (toasts, URLs, dialogs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> posted = new List<Action>();
        static bool loading;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        static string pendingAsyncScene;
        static int pendingAsyncFrame;

        public static bool BuildingTemplate { get; private set; }
        public static string ActiveScene { get; private set; }
        /// <summary>Lines a user would see: toasts, opened URLs, dialogs, shares, notifications.</summary>
        public static event Action<string> Shown;
        /// <summary>Every log line, errors included.</summary>
        public static event Action<LogType, string> Logged;

        public static void Show(string line) { if (Shown != null) Shown(line); else Console.WriteLine(line); }
        internal static void Log(LogType type, string message)
        {
            if (Logged != null) Logged(type, message); else Console.Error.WriteLine(message);
        }

        public static void RegisterScene(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>Builds objects that live outside the scene, as prefabs do.</summary>
        public static T Template<T>(Func<T> build)
        {
            bool was = BuildingTemplate;
            BuildingTemplate = true;
            try { return build(); } finally { BuildingTemplate = was; }
        }

        /// <summary>Runs on the next frame, before its Updates.</summary>
        public static void Post(Action a) => posted.Add(a);

        public static void LoadScene(string sceneName)
        {
            foreach (var r in roots.ToList()) DestroyObject(r);
            roots.Clear();
            coroutines.Clear();
            ActiveScene = sceneName;
            loading = true;
            try { scenes[sceneName](); }
            finally { loading = false; }
            foreach (var r in roots.ToList()) Activate(r);
        }

        internal static void RequestLoad(string sceneName) => pendingScene = sceneName;

        internal static AsyncOperation RequestLoadAsync(string sceneName)
        {
            pendingAsync = new AsyncOperation();
            pendingAsyncScene = sceneName;
            pendingAsyncFrame = Time.frameCount;
            return pendingAsync;
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            var actions = posted.ToList();
            posted.Clear();
            foreach (var a in actions) Guard(a);

            var behaviours = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var b in behaviours)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");

            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.steppedFrame < Time.frameCount && Ready(co.waitingOn)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);

            if (pendingAsync != null && Time.frameCount > pendingAsyncFrame)
            {
                // allowSceneActivation is never read, so the load goes ahead once progress reaches
                // 0.9; Unity holds at 0.9 until it is set to true.
                if (pendingAsync.progress < 0.9f) pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
                else
                {
                    var op = pendingAsync;
                    pendingAsync = null;
                    LoadScene(pendingAsyncScene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            PlayerPrefs.Flush();
        }

        /// <summary>Runs frames of 1/30 s until the game clock has moved on by the given seconds.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do Frame(1f / 30f); while (Time.time < end);
        }

        static bool Ready(object w)
        {
            switch (w)
            {
                case null: return true;
                case Until u: return Time.time >= u.time;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        sealed class Until { public float time; }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (Object)owner)) c.done = true;
        }

        /// <summary>Runs the coroutine to its next yield; it resumes on a later frame at the earliest.</summary>
        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            while (true)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; return; }
                if (!moved) { co.stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = y is WaitForSeconds w ? new Until { time = Time.time + w.seconds } : y;
                return;
            }
        }

        internal static void LogException(Exception ex)
        {
            if (ex is TargetInvocationException t && t.InnerException != null) ex = t.InnerException;
            Log(LogType.Exception, ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { LogException(ex); }
        }

        /// <summary>Calls a lifecycle message, public or private, by name, as Unity does.</summary>
        public static void Send(Component c, string message)
        {
            for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        var r = m.Invoke(c, null);
                        if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                    }
                    catch (Exception ex) { LogException(ex); }
                    return;
                }
            }
        }

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        public static IEnumerable<GameObject> Roots => roots.ToList();

        public static IEnumerable<GameObject> Descendants(GameObject g, bool self)
        {
            if (self) yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var d in Descendants(c.gameObject, true)) yield return d;
        }

        public static IEnumerable<GameObject> SceneObjects() => roots.ToList().SelectMany(r => Descendants(r, true));

        internal static IEnumerable<Component> FindAll(Type type) =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

        internal static void ComponentAdded(Component c)
        {
            var g = c.gameObject;
            if (loading || g.isTemplate || !g.activeInHierarchy) return;
            g.awakened = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
        }

        static void Activate(GameObject g)
        {
            foreach (var d in Descendants(g, true).Where(d => d.activeInHierarchy).ToList())
            {
                var comps = d.components.ToList();
                if (!d.awakened) { d.awakened = true; foreach (var c in comps) Send(c, "Awake"); }
                foreach (var b in comps.OfType<Behaviour>()) if (b.enabled && !b.destroyed) Send(b, "OnEnable");
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (var d in Descendants(g, true).Where(d => d.awakened).ToList())
                foreach (var b in d.components.OfType<Behaviour>())
                {
                    if (b.enabled) Send(b, "OnDisable");
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (loading || g.isTemplate) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Activate(g);
            else if (!now && wasActive) Deactivate(g);
        }

        /// <summary>
        /// No OnDestroy message is sent, here or in DestroyComponent, while Unity calls OnDestroy
        /// on the components of objects that were active.
        /// </summary>
        internal static void DestroyObject(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy) Deactivate(g);
            var t = g.transform;
            if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(g);
            t.parentT = null;
            foreach (var d in Descendants(g, true).ToList())
            {
                d.destroyed = true;
                foreach (var c in d.components) c.destroyed = true;
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        // ---- Instantiate -------------------------------------------------------------------

        static readonly HashSet<string> linkFields = new HashSet<string> { "go", "destroyed", "children", "parentT", "started", "name" };

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(original, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            }
            finally { loading = wasLoading; }
            if (!loading) ActiveChanged(copy, false);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, activeSelfFlag = src.activeSelfFlag };
            g.components.Clear();
            map[src] = g;
            foreach (var c in src.components)
            {
                var nc = g.AddComponentInternal(c.GetType());
                map[c] = nc;
            }
            if (parent != null)
            {
                RemoveRoot(g);
                g.transform.parentT = parent;
                parent.children.Add(g.transform);
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Runtime).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Runtime).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (linkFields.Contains(f.Name) || f.IsNotSerialized || f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEventBase ev: return ev.CloneRemapped(x => (Object)Remap(x, map));
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                // Other reference values, plain class instances and dictionaries among them, end
                // up shared by the original and the copy; Unity serializes [Serializable] classes
                // by value, so each copy gets its own, and leaves types it cannot serialize, such
                // as dictionaries, out of the copy.
                default: return v;
            }
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Runtime.Log(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// Puts "ERROR: " before the message, which Unity's LogError does not do.
        /// </summary>
        public static void LogError(object message) => Runtime.Log(LogType.Error, "ERROR: " + message);
    }
}
