// The engine's frame loop for this stand-in of Unity: the host (start/ or a test) drives it with Engine.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(Object obj, float at)> DestroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        private static string _pendingScene;
        private static List<GameObject> _loading;
        private static int _assetDepth;

        /// <summary>Fires once a frame after every MonoBehaviour.Update (UniRx, MEC, DOTween and agents run here).</summary>
        public static event Action Updated;

        /// <summary>Fires once a frame after every LateUpdate.</summary>
        public static event Action LateUpdated;

        /// <summary>Exceptions thrown by game code during frames (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static string ActiveScene { get; private set; } = "";

        internal static bool BuildingAssets => _assetDepth > 0;

        /// <summary>The root objects of the scene, for the host to read.</summary>
        public static IEnumerable<GameObject> SceneRoots => Roots;

        internal static IEnumerable<GameObject> Roots => Objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();

        /// <summary>Everything created inside this scope is an asset (a prefab): it is not in the scene and gets no Awake/Update.</summary>
        public static IDisposable BuildAssets()
        {
            _assetDepth++;
            return new Scope(() => _assetDepth--);
        }

        private sealed class Scope : IDisposable
        {
            private Action _end;
            public Scope(Action end) { _end = end; }
            public void Dispose() { _end?.Invoke(); _end = null; }
        }

        public static void RegisterScene(string name, Action build) => SceneBuilders[name] = build;

        internal static void RequestScene(string name) => _pendingScene = name;

        /// <summary>Destroys the current scene's objects and builds the named one (start/ registers the builders).</summary>
        public static void LoadScene(string name)
        {
            _pendingScene = null;
            // MEC's coroutines run on its controller object, which goes with the scene.
            MEC.Timing.Reset();
            // Every root is destroyed here. Objects passed to DontDestroyOnLoad are not spared,
            // although in Unity they survive the load.
            foreach (GameObject root in Roots) DestroyNow(root);
            Objects.Clear();
            ActiveScene = name;
            if (!SceneBuilders.TryGetValue(name, out Action build)) throw new InvalidOperationException("No scene named " + name);
            // As when Unity loads a scene file: every object and reference is in place before the first Awake.
            _loading = new List<GameObject>();
            try { build(); }
            finally
            {
                List<GameObject> loaded = _loading;
                _loading = null;
                List<GameObject> tree = loaded.Where(go => !go.destroyed && go.transform.parent == null).SelectMany(go => go.SelfAndDescendants()).ToList();
                foreach (GameObject go in tree) if (!go.adopted) { go.adopted = true; Objects.Add(go); }
                Activate(tree);
            }
        }

        /// <summary>Clears the scene, the frame clock and the input (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots) DestroyNow(root);
            Objects.Clear();
            DestroyQueue.Clear();
            Exceptions.Clear();
            _pendingScene = null;
            ActiveScene = "";
            Time.Reset();
            Input.Clear();
            UniRx.FrameScheduler.Reset();
            MEC.Timing.Reset();
            DG.Tweening.DOTween.Reset();
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.destroyed) continue;
                mb.started = true;
                object result = Call(mb, "Start");
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
            Guard(Updated);
            foreach (MonoBehaviour mb in live)
            {
                foreach (Coroutine c in mb.coroutines.ToList()) c.MoveNext();
                mb.coroutines.RemoveAll(c => c.done);
            }
            foreach (MonoBehaviour mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
            // A camera renders after LateUpdate; scripts on its object get OnPostRender.
            foreach (MonoBehaviour mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed && mb.GetComponent<Camera>() is Camera cam && cam.isActiveAndEnabled) Call(mb, "OnPostRender");
            Guard(LateUpdated);
            foreach (var item in DestroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                DestroyQueue.Remove(item);
                DestroyNow(item.obj);
            }
            // Everything the host set lasts only one frame. In Unity a held mouse button or a
            // touch stays reported until it is released, but here the host must set it again
            // before each Step. The mouse position is not reset.
            Input.Clear();
            if (_pendingScene != null) LoadScene(_pendingScene);
        }

        /// <summary>Runs frames of the given length until the given game time has passed.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frame) Step(Math.Min(frame, seconds - t));
        }

        /// <summary>Tells every behaviour that the application was paused or resumed.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.isActiveAndEnabled) Call(mb, "OnApplicationPause", paused);
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.isActiveAndEnabled) Call(mb, "OnApplicationFocus", !paused);
        }

        /// <summary>Ends as Unity does when the application quits: OnApplicationQuit, the scene unloaded, PlayerPrefs written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.isActiveAndEnabled) Call(mb, "OnApplicationQuit");
            foreach (GameObject root in Roots) DestroyNow(root);
            PlayerPrefs.Save();
        }

        private static void Guard(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Report(e); }
            }
        }

        public static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return Objects.Where(o => !o.destroyed).SelectMany(o => o.ComponentList.OfType<MonoBehaviour>()).ToList();
        }

        internal static IEnumerable<T> AllInScene<T>(bool includeInactive)
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                foreach (T c in go.GetComponents<T>()) yield return c;
            }
        }

        internal static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            Type type = mb.GetType();
            if (!Methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length && !m.IsGenericMethod
                            && (m.ReturnType == typeof(void) || m.ReturnType == typeof(System.Collections.IEnumerator)));
                }
                Methods[(type, method)] = info;
            }
            if (info == null) return null;
            try { return info.Invoke(mb, args); }
            catch (Exception e) { Report(e); return null; }
        }

        // A new object tree joins the scene: Awake and OnEnable for what is active.
        internal static void Adopt(GameObject root)
        {
            if (root.isAsset) return;
            if (_loading != null)
            {
                _loading.Add(root);
                return;
            }
            List<GameObject> tree = root.SelfAndDescendants().ToList();
            foreach (GameObject go in tree)
            {
                if (go.adopted) continue;
                go.adopted = true;
                Objects.Add(go);
            }
            Activate(tree);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        private static void Activate(IEnumerable<GameObject> tree)
        {
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.ComponentList.OfType<MonoBehaviour>().ToList()) Wake(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            List<GameObject> tree = go.SelfAndDescendants().Where(g => g.activeSelf).ToList();
            if (now)
            {
                Activate(tree);
                return;
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in g.ComponentList.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            DestroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (GameObject g in go.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in g.ComponentList.ToList()) DestroyComponent(c, active && g.activeInHierarchy);
                    g.destroyed = true;
                }
                go.transform.AttachSilently(null);
                Objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.RemoveComponent(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
