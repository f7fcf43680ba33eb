// Stand-in for the engine's player loop, object registry, prefabs and message dispatch, plus the
// host-facing controls (Engine.*): the host builds scenes, feeds input and steps frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- state ----
        internal static readonly List<GameObject> all = new List<GameObject>();          // creation order, prefabs included
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();       // creation order
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        static List<GameObject> capture;   // objects created while a builder runs
        static bool building, removedSome;
        static long nextId;

        internal static double now;        // Time.time, kept in double for exact frame timing
        internal static int frameCount, fixedCount;
        internal static float deltaTime = 1f / 60f;
        internal static int screenWidth = 1024, screenHeight = 768;
        const double Eps = 1e-6;

        /// <summary>
        /// Only these messages are ever sent. Unity also sends LateUpdate and OnDestroy, which this
        /// stub never calls.
        /// </summary>
        enum Msg { Awake, Start, Update, FixedUpdate, OnEnable, OnDisable }

        internal static long NextId() => ++nextId;

        // ---- host-facing API ----
        public static Action<string> LevelLoadRequested;

        public static IEnumerable<GameObject> Objects => all.Where(g => !g.destroyed && !g.isPrefab).ToList();

        public static void Reset()
        {
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            all.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear();
            builders.Clear(); prefabs.Clear(); messageCache.Clear();
            capture = null; building = false; removedSome = false;
            now = 0; frameCount = 0; fixedCount = 0; deltaTime = 1f / 60f;
            Input.Reset();
            PlayerPrefs.ResetAll();
            Random.Reseed(0);
            Resources.ClearCache();
            LayerMask.ClearCache();
            Application.targetFrameRate = -1;
            AudioListener.volume = 1f;
            LevelLoadRequested = null;
        }

        public static void BeginBuild() => building = true;

        public static void EndBuild()
        {
            building = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.awake && !b.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy) Wake(b);
        }

        public static void RegisterPrefab(string name, Func<GameObject> builder) => builders[name] = builder;

        public static void Seed(int seed) => Random.Reseed(seed);

        public static string PrefsPath { set => PlayerPrefs.SetPath(value); }

        public static void MouseDown() => Input.FeedMouse(true);
        public static void MouseUp() => Input.FeedMouse(false);
        public static void MoveMouse(float x, float y) => Input.mousePos = new Vector3(x, y, 0);
        public static void Wheel(float d) => Input.wheel += d;
        public static void KeyDown(KeyCode k) => Input.keysDown.Add(k);

        public static Sprite PlaceholderSprite(string name, float width = 10, float height = 10) =>
            new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)) };

        public static AudioClip PlaceholderClip(string name, float length = 0.5f) =>
            new AudioClip { name = name, length = length > 0 ? length : 0.5f };

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            frameCount++;
            // Time moves exactly 1/60 second per Frame here, whatever the real time or
            // targetFrameRate; Unity uses the measured frame time.
            now = frameCount / 60.0;
            deltaTime = 1f / 60f;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.awake || b.started || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                if (Call(b, Msg.Start) is IEnumerator routine) StartCoroutine(b, routine, "Start");
            }

            while ((fixedCount + 1) * 0.02 <= now + Eps)
            {
                fixedCount++;
                deltaTime = 0.02f;
                RunPass(Msg.FixedUpdate);
            }

            deltaTime = 1f / 60f;
            RunPass(Msg.Update);
            RunCoroutines();
            RunDestroys();
            Input.EndFrame();
        }

        // ---- messages ----
        static MethodInfo[] Messages(Type t)
        {
            if (!messageCache.TryGetValue(t, out var m))
            {
                var names = Enum.GetNames(typeof(Msg));
                m = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                    m[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messageCache[t] = m;
            }
            return m;
        }

        static object Call(MonoBehaviour b, Msg msg)
        {
            MethodInfo mi = Messages(b.GetType())[(int)msg];
            // An exception from a message leaves Frame and skips the rest of the pass. Unity logs
            // the exception and goes on with the other behaviours.
            return mi?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) return mi;
            return null;
        }

        static void RunPass(Msg msg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                // No enabled flag is checked here, so every started behaviour on an active object
                // gets Update. Unity skips Update for a disabled behaviour.
                if (b.destroyed || !b.started || !b.gameObject.activeInHierarchy) continue;
                Call(b, msg);
            }
        }

        // ---- lifecycle ----
        internal static void Register(GameObject go)
        {
            all.Add(go);
            capture?.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            GameObject go = c.gameObject;
            if (!building && !go.isPrefab && go.activeInHierarchy) Wake(b);
        }

        // Awake once, then OnEnable if the behaviour's object is active.
        static void Wake(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Call(b, Msg.Awake);
            }
            Refresh(b);
        }

        // Delivers OnEnable/OnDisable when the behaviour's object became active or inactive.
        internal static void Refresh(MonoBehaviour b)
        {
            bool want = b.awake && !b.destroyed && b.gameObject.activeInHierarchy;
            if (want == b.live) return;
            b.live = want;
            Call(b, want ? Msg.OnEnable : Msg.OnDisable);
        }

        // Behaviours of 'root' and of the descendants that are active in hierarchy (root always
        // included), in creation order.
        static List<MonoBehaviour> ActiveSubtree(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            void Walk(GameObject g)
            {
                foreach (Component c in g.components) if (c is MonoBehaviour b) list.Add(b);
                foreach (Transform t in g.transform.children) if (t.gameObject.activeSelf) Walk(t.gameObject);
            }
            Walk(root);
            list.Sort((p, q) => p.id.CompareTo(q.id));
            return list;
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive || go.destroyed || go.isPrefab) return;
            if (isActive)
            {
                foreach (MonoBehaviour b in ActiveSubtree(go))
                {
                    if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                    if (!b.awake && building) continue;
                    Wake(b);
                }
            }
            else
            {
                foreach (MonoBehaviour b in ActiveSubtree(go))
                {
                    StopCoroutines(b, c => true);
                    Refresh(b);
                }
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject root)
        {
            foreach (Component c in root.components) yield return c;
            foreach (Transform t in root.transform.children.ToArray())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in InChildren(t.gameObject)) yield return c;
        }

        // ---- prefabs ----
        internal static GameObject LoadPrefab(string name)
        {
            if (name == null) return null;
            if (prefabs.TryGetValue(name, out var p)) return p;
            if (!builders.ContainsKey(name)) return null;
            var (root, made) = Build(name);
            foreach (GameObject g in made) g.isPrefab = true;
            root.isPrefab = true;
            root.prefabSource = name;
            prefabs[name] = root;
            return root;
        }

        static (GameObject, List<GameObject>) Build(string name)
        {
            bool wasBuilding = building;
            List<GameObject> outer = capture, made = new List<GameObject>();
            building = true;
            capture = made;
            GameObject root;
            try { root = builders[name](); }
            finally { building = wasBuilding; capture = outer; outer?.AddRange(made); }
            if (root is null) throw new InvalidOperationException("Prefab builder '" + name + "' returned null");
            return (root, made);
        }

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Only copies of prefabs loaded through Resources.Load can be made here; Unity's
            // Instantiate clones any object, including scene objects.
            if (src?.prefabSource == null)
                throw new NotSupportedException("Instantiate is only supported for prefabs from Resources.Load: " + original.name);
            bool wasBuilding = building;
            building = true;   // no Awake until the copy is placed
            GameObject copy;
            try
            {
                copy = Build(src.prefabSource).Item1;
                if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
            }
            finally { building = wasBuilding; }
            if (!building && copy.activeInHierarchy)
                foreach (MonoBehaviour b in ActiveSubtree(copy))
                    if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
            if (original is GameObject) return copy;
            int index = src.components.IndexOf((Component)original);
            if (index >= 0 && index < copy.components.Count && copy.components[index].GetType() == original.GetType())
                return copy.components[index];
            return copy.GetComponent(original.GetType());
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            if (obj is GameObject g && g.isPrefab || obj is Component c && c.gameObject.isPrefab)
            {
                Debug.Log("Destroying assets is not permitted: " + obj.name);
                return;
            }
            pendingDestroys.Add((obj, now + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            while (true)
            {
                var due = pendingDestroys.Where(p => p.due <= now + Eps).ToList();
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => p.due <= now + Eps);
                foreach (var p in due) DestroyNow(p.obj);
            }
            if (removedSome)
            {
                all.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                removedSome = false;
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            removedSome = true;
            if (obj is GameObject go)
            {
                var subtree = new List<GameObject>();
                void Collect(GameObject g) { subtree.Add(g); foreach (Transform t in g.transform.children) Collect(t.gameObject); }
                Collect(go);
                var bs = subtree.SelectMany(g => g.components).OfType<MonoBehaviour>().OrderBy(b => b.id).ToList();
                foreach (MonoBehaviour b in bs)
                    if (b.live) { b.live = false; Call(b, Msg.OnDisable); }
                go.transform.parentRaw?.children.Remove(go.transform);
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                foreach (MonoBehaviour b in bs) StopCoroutines(b, c => true);
            }
            else if (obj is Transform)
            {
                Debug.Log("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b && b.live) { b.live = false; Call(b, Msg.OnDisable); }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb) StopCoroutines(mb, c => true);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (!co.routine.MoveNext()) { co.done = true; return; }
            co.resumeFrame = frameCount + 1;
            co.resumeTime = 0;
            co.waitFor = null;
            // Any other yielded value resumes on the next frame here. In Unity, WaitForEndOfFrame
            // resumes later in the same frame, and WaitForFixedUpdate resumes after the next fixed
            // step.
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.resumeTime = now + w.seconds; break;
                case Coroutine c: co.waitFor = c; break;
                case IEnumerator e: co.waitFor = StartCoroutine(co.owner, e, null); break;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (frameCount < co.resumeFrame || now + Eps < co.resumeTime) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        }
    }
}
