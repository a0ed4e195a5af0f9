// Stand-in for the engine player's core: scenes registered by build index, the component lifecycle
// (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy), coroutines, Instantiate's
// hierarchy copy, deferred Destroy and the frame loop that host/ steps (one frame = 0.02 s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool building;
        static int pendingScene = -1;
        internal static bool inFrame;
        internal static int frameCount;

        public static void RegisterScene(int buildIndex, Action build) { sceneBuilders[buildIndex] = build; }

        /// <summary>Makes a built object a prefab: kept out of the scene, it gets no calls and is not found.</summary>
        public static GameObject KeepAsPrefab(GameObject go) { go.prefab = true; return go; }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToArray(); }
        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Ends the current scene and builds the one at this index; inside a frame, at its end.</summary>
        public static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
            if (!inFrame) LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.destroyed).ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            Physics.Reset();
            building = true;
            try { sceneBuilders[index](); }
            finally { building = false; }
            foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) Wake(go);
        }

        // ---- lifecycle ----

        static bool Live(Component c) { return !c.destroyed && c.go.InScene && c.go.activeInHierarchy; }

        static void Wake(GameObject root)
        {
            foreach (Transform t in root.transform.Subtree(false).ToArray())
                foreach (Component c in t.gameObject.components.ToArray())
                    WakeComponent(c);
        }

        /// <summary>Brings a script in line with its object: Awake once when live, then OnEnable or OnDisable as it turns on or off.</summary>
        static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken && Live(mb)) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = mb.awoken && mb.enabled && Live(mb);
            if (on != mb.onEnabled) { mb.onEnabled = on; Call(mb, on ? "OnEnable" : "OnDisable"); }
        }

        internal static void Added(Component c)
        {
            if (!building && c.go.InScene) WakeComponent(c);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (building || !go.InScene || now == wasActive) return;
            if (now) { Wake(go); return; }
            foreach (Transform t in go.transform.Subtree(true).ToArray())
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    coroutines.RemoveAll(co => co.owner == mb);
                    WakeComponent(mb);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!building) WakeComponent(b);
        }

        /// <summary>Calls a script's method by name with no argument or the one given; an exception is logged, as the engine does.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                args[i] = i == 0 && arg != null ? (ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType))
                    : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + mb.GetType().Name + "." + name + ")");
                return null;
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + co.owner.GetType().Name + " coroutine)");
                more = false;
            }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            object y = co.routine.Current;
            int frame = frameCount;
            if (y is WaitForSeconds w)
            {
                float until = Time.time + w.seconds - 1e-4f;
                co.waiting = () => frameCount > frame && Time.time >= until;
            }
            else if (y is Coroutine child) co.waiting = () => child.done;
            else if (y is WWW www) co.waiting = () => www.isDone;
            else if (y is IEnumerator nested)
            {
                Coroutine inner = StartCoroutine(co.owner, nested);
                co.waiting = () => inner.done;
            }
            else co.waiting = () => frameCount > frame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (!Live(co.owner)) { co.done = true; coroutines.Remove(co); continue; }
                if (co.waiting()) Advance(co);
            }
        }

        // ---- Instantiate and Destroy ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { building = wasBuilding; }
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!building) Wake(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.layer = source.layer;
            copy.active = source.active;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform r) ((RectTransform)to).sizeDelta = r.sizeDelta;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components.Where(x => !(x is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in from.children)
                Clone(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        /// <summary>Public and [SerializeField] fields are copied; arrays are copied; references into the copied hierarchy point at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>
        /// Only UnityEngine objects and arrays are remapped or copied; a List or an instance of a
        /// plain serializable class goes to the copy as the very same object, whereas Unity's
        /// Instantiate gives the clone its own copy of such serialized data.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Subtree(true).Reverse().ToArray())
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
                foreach (Transform t in go.transform.Subtree(true).ToArray()) t.gameObject.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(co => co.owner == mb);
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- the frame loop ----

        /// <summary>Runs one frame: starts, fixed steps, updates, coroutines, then pending destroys.</summary>
        public static void Step()
        {
            inFrame = true;
            frameCount++;
            // realtimeSinceStartup moves on by exactly 0.02 s each frame, however much wall time
            // passes, whereas in Unity it follows the real clock.
            Time.realtimeSinceStartup += FrameSeconds;
            Input.BeginFrame();
            RunStarts();
            // Time.time also advances by the fixed 0.02 s times timeScale every frame, so at
            // timeScale 1 fifty frames are always one second; in Unity a frame's length follows
            // real time.
            Time.time += FrameSeconds * Time.timeScale;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Running()) if (mb.enabled && Live(mb)) Call(mb, "FixedUpdate");
                foreach (Animator a in Object.FindObjectsOfType<Animator>()) a.Step(Time.fixedDeltaTime);
                Physics.TriggerStep();
            }
            // Only Update runs after the fixed steps: no LateUpdate is ever called here, whereas
            // Unity calls it on every script after all the Updates.
            foreach (MonoBehaviour mb in Running()) if (mb.enabled && Live(mb)) Call(mb, "Update");
            WWW.StepAll();
            RunCoroutines();
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
                if (Time.time >= d.Value) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
            inFrame = false;
            if (pendingScene >= 0) LoadPendingScene();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
                if (mb.onEnabled && !mb.started && Live(mb))
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(mb => mb.started).ToArray();
        }
    }
}
