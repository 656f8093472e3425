// Headless stand-in for the Unity engine (not the real engine): the host-side entry, the frame
// loop with simulated time, and the life cycle calls (Awake, OnEnable, Start, Update, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class EngineHost {
        sealed class Timed {
            public MonoBehaviour target; public string name; public Action action; public double due; public int frame;
        }

        static readonly Dictionary<string, Action> scenes = new();
        internal static readonly List<GameObject> allObjects = new(); // live and prefabs
        internal static readonly List<Component> live = new();         // creation order
        static readonly List<MonoBehaviour> pendingStart = new();
        static readonly List<Coroutine> coroutines = new();
        static readonly List<Timed> timed = new();
        static readonly List<(Object obj, double due)> delayedDestroys = new();
        static readonly List<Object> frameEndDestroys = new();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
        static string pendingScene, prefsPath;
        static long seq;
        internal static bool building;
        internal static int frameCount;
        internal static double now;

        public static List<string> Log { get; } = new();
        public static List<Exception> Exceptions { get; } = new();
        public static List<string> OpenedUrls { get; } = new();
        public static string CurrentScene { get; private set; } = "";

        public static string PrefsPath {
            get {
                if (prefsPath == null) {
                    // Unity keeps PlayerPrefs in a store chosen per platform, such as the registry
                    // on Windows; this host keeps them at one file path, from PLAYERPREFS_PATH if
                    // that is set, else playerprefs.json in the program's folder.
                    string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                    prefsPath = string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.json") : env;
                }
                return prefsPath;
            }
            set { prefsPath = value; PlayerPrefs.Load(); }
        }

        public static List<GameObject> Objects => allObjects.Where(g => !g.isAsset).ToList();
        public static List<GameObject> Roots => allObjects.Where(g => !g.isAsset && g.transform.parent == null).ToList();

        internal static long NextId() => ++seq;

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void RequestScene(string name) => pendingScene = name;

        public static void LoadScene(string name) {
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (GameObject root in Roots)
                if (!root.keepOnLoad) DestroyNow(root);
            CurrentScene = name;
            // In Unity, AddComponent on an active object runs Awake and OnEnable before it
            // returns; here, components added while the builder runs get none until it returns,
            // and then get them in creation order through the loop below.
            building = true;
            try { build(); } catch (Exception e) { Report(e); } finally { building = false; }
            foreach (Component c in live.ToArray()) UpdateState(c);
            FlushDestroys();
        }

        // ---- frames ----
        public static void Frame(float dt = 1f / 30f) {
            frameCount++;
            // Time moves only by dt on each call, so two frames always add exactly 2 × dt; Unity
            // measures deltaTime from real frame time instead.
            now += dt;
            Time.deltaTime = dt;

            foreach (MonoBehaviour mb in pendingStart.OrderBy(m => m.id).ToList()) {
                if (mb.destroyed || !mb.enabledState) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                CallLife(mb, "Start");
            }
            foreach (Component c in live.ToArray()) {
                if (c is MonoBehaviour mb && mb.started && mb.enabledState && !mb.destroyed) {
                    MethodInfo m = FindMethod(mb.GetType(), "Update");
                    if (m != null) Call(mb, m);
                }
            }
            RunTimed();
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.finished || co.frame == frameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; continue; }
                if (co.wait is Coroutine inner && !inner.finished) continue;
                if (co.wait is WWW www) www.Wait();
                Step(co);
            }
            coroutines.RemoveAll(c => c.finished);
            foreach (var d in delayedDestroys.Where(d => d.due <= now).ToList()) {
                delayedDestroys.Remove(d);
                frameEndDestroys.Add(d.obj);
            }
            FlushDestroys();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static void FlushDestroys() {
            while (frameEndDestroys.Count > 0) {
                Object[] list = frameEndDestroys.ToArray();
                frameEndDestroys.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        public static bool HasPendingWork =>
            pendingScene != null
            || timed.Any(t => t.target is null || !t.target.destroyed)
            || coroutines.Any(c => !c.finished && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy)
            || delayedDestroys.Count > 0 || frameEndDestroys.Count > 0
            || pendingStart.Any(m => !m.destroyed && m.enabledState);

        public static int RunUntilIdle(float maxSeconds = 600, Func<bool> busy = null) {
            double start = now;
            int frames = 0;
            while ((HasPendingWork || (busy != null && busy())) && now - start < maxSeconds) {
                Frame();
                frames++;
            }
            return frames;
        }

        public static void Schedule(float delay, Action action) => AddTimed(null, null, action, delay);

        static void AddTimed(MonoBehaviour target, string name, Action action, float delay) =>
            timed.Add(new Timed { target = target, name = name, action = action, due = now + Math.Max(0f, delay), frame = frameCount });

        public static void Click(int button) => Input.downFrame[button] = frameCount + 1;

        public static void MakePrefab(GameObject go) {
            go.transform.Detach();
            foreach (Transform t in Tree(go.transform)) t.gameObject.isAsset = true;
            live.RemoveAll(c => c.gameObject.isAsset);
            pendingStart.RemoveAll(c => c.gameObject.isAsset);
        }

        public static void Reset() {
            pendingScene = null;
            foreach (GameObject g in allObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            allObjects.Clear(); live.Clear(); pendingStart.Clear(); coroutines.Clear(); timed.Clear();
            delayedDestroys.Clear(); frameEndDestroys.Clear(); scenes.Clear();
            Log.Clear(); Exceptions.Clear(); OpenedUrls.Clear();
            now = 0; frameCount = 0; Time.deltaTime = 0; CurrentScene = ""; building = false;
            Input.downFrame.Clear(); Input.mousePosition = Vector3.zero;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void Shutdown() => PlayerPrefs.Save();

        // ---- life cycle ----
        internal static IEnumerable<Transform> Tree(Transform t) {
            yield return t;
            foreach (Transform c in t.children.ToArray())
                foreach (Transform d in Tree(c)) yield return d;
        }

        internal static void Added(Component c) {
            if (c.gameObject.isAsset) return;
            live.Add(c);
            UpdateState(c);
        }

        internal static void RefreshTree(GameObject go) {
            if (building || go.isAsset || go.destroyed) return;
            foreach (Component c in Tree(go.transform).SelectMany(t => t.gameObject.components).ToList()) UpdateState(c);
        }

        internal static void UpdateState(Component c) {
            if (building || !(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isAsset) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken) {
                mb.awoken = true;
                CallLife(mb, "Awake");
                if (mb.destroyed) return;
                active = mb.gameObject.activeInHierarchy;
            }
            if (!active) foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.finished = true;
            bool want = active && mb.enabled;
            if (want && !mb.enabledState) {
                mb.enabledState = true;
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
                CallLife(mb, "OnEnable");
            } else if (!want && mb.enabledState) {
                mb.enabledState = false;
                CallLife(mb, "OnDisable");
            }
        }

        internal static void DestroyNow(Object o) {
            if (o is null || o.destroyed) return;
            if (o is Transform) { Debug.LogError("Can't destroy a Transform: destroy its GameObject instead."); return; }
            var go = o as GameObject;
            List<Transform> tree = go is null ? new List<Transform>() : Tree(go.transform).ToList();
            List<Component> comps = go is null ? new List<Component>() : tree.SelectMany(t => t.gameObject.components).ToList();
            if (o is Component one) comps.Add(one);
            foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>())
                if (mb.enabledState) { mb.enabledState = false; CallLife(mb, "OnDisable"); }
            foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>())
                if (mb.awoken) CallLife(mb, "OnDestroy");
            o.destroyed = true;
            foreach (Component c in comps) c.destroyed = true;
            foreach (Transform t in tree) t.gameObject.destroyed = true;
            if (go is null) (o as Component)?.gameObject.components.Remove((Component)o);
            else go.transform.Detach();
            live.RemoveAll(c => c.destroyed);
            allObjects.RemoveAll(g => g.destroyed);
            pendingStart.RemoveAll(c => c.destroyed);
            timed.RemoveAll(t => !(t.target is null) && t.target.destroyed);
        }

        internal static void Destroy(Object o, float delay) {
            if (o is null || o.destroyed) return;
            if (delay > 0) delayedDestroys.Add((o, now + delay));
            else frameEndDestroys.Add(o);
        }

        // A method by name with that many parameters, public or private, the most derived first.
        internal static MethodInfo FindMethod(Type type, string name, int arity = 0) {
            if (methods.TryGetValue((type, name, arity), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arity);
            return methods[(type, name, arity)] = m;
        }

        static void CallLife(MonoBehaviour mb, string name) {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m);
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args) {
            try {
                object r = m.Invoke(mb, args.Length == 0 ? null : args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            } catch (Exception e) {
                Report(e);
            }
        }

        internal static void Report(Exception e) {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour target, string name, float delay) {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            AddTimed(target, name, () => Call(target, m), delay);
        }

        internal static void CancelInvokes(MonoBehaviour target) => timed.RemoveAll(t => t.target == (object)target);
        internal static bool IsInvoking(MonoBehaviour target, string name) => timed.Any(t => t.target == (object)target && t.name == name);

        static void RunTimed() {
            while (true) {
                Timed next = null;
                foreach (Timed t in timed)
                    if (t.due <= now + 1e-6 && t.frame < frameCount && (next == null || t.due < next.due)) next = t;
                if (next == null) return;
                timed.Remove(next);
                if (next.target is null || !next.target.destroyed) {
                    try { next.action(); } catch (Exception e) { Report(e); }
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.finished = true; return co; }
            if (!owner.gameObject.activeInHierarchy || owner.destroyed) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.finished = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.finished = true;
        }

        static void Step(Coroutine co) {
            co.frame = frameCount;
            co.wait = null;
            while (co.stack.Count > 0 && !co.finished) {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception e) { Report(e); co.finished = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = top.Current;
                return;
            }
            co.finished = true;
        }
    }
}
