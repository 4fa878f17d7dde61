// Stand-in for Unity's player loop (Unity engine, not available here). The start runs frames in real
// time with RunFor; tests call Step with a delta of their own. A frame: Start for new scripts,
// FixedUpdate steps of Time.fixedDeltaTime scaled game time (with Component.EngineFixedUpdate after
// each), Update, coroutines, Invoke, Component.EngineUpdate (animation, audio), LateUpdate, then the
// end of frame: Destroy and scene loads. Messages are found by reflection on any access level.
// How the start drives it: Application.dataPath / Resources.folder / Application.persistentDataPath
// set from its options; Application.RegisterScene(name, build) for each scene (build runs inside
// Build, so Awake waits until every field is set; prefabs made there and given to
// Resources.Register never wake); Application.LoadLevel(first); then RunFor(seconds) between typed
// commands (RunFor(0) runs one frame), Input.PressKey/Tap for the next frame, until
// Application.isQuitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static int targetFrameRate = 30;
        // an exception out of a script is logged and the frame goes on, as in Unity; a test may set
        // rethrowExceptions to see it thrown out of Step instead
        public static bool rethrowExceptions;
        public static int exceptionCount;
        public static Exception lastException;
        // null GameObject/Transform/built-in component fields of scripts added while a scene is built
        // get a blank placeholder object (detached, not found by Find) at Awake
        public static bool scenePlaceholders = true;
        // fields ("DeclaringType.field") whose null means "none" to the game: never a placeholder
        public static readonly HashSet<string> keepNull = new HashSet<string>();

        static int _hold, _building;
        static bool _inFrame;
        static readonly List<MonoBehaviour> _queue = new List<MonoBehaviour>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> _delayedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), KeyValuePair<MethodInfo, Type>[]> _methods = new Dictionary<(Type, string), KeyValuePair<MethodInfo, Type>[]>();

        class Invocation { public MonoBehaviour owner; public string name; public double due; public float rate; }

        // ---- frames

        public static void Step(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            _inFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                List<Component> all = Snapshot();
                foreach (Component c in all)
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null) EnsureStarted(m);
                }
                double fixedStep = Time.fixedDeltaTime;
                while (fixedStep > 0 && Time._fixedTime + fixedStep <= Time._time + 1e-7)
                {
                    Time._fixedTime += fixedStep;
                    Time._inFixedStep = true;
                    try
                    {
                        Each(all, "FixedUpdate");
                        foreach (Component c in all)
                            if (Live(c)) Guard(() => c.EngineFixedUpdate(Time.fixedDeltaTime));
                    }
                    finally { Time._inFixedStep = false; }
                }
                Each(all, "Update");
                RunCoroutines();
                RunInvokes();
                foreach (Component c in all)
                    if (Live(c)) Guard(() => c.EngineUpdate(Time.deltaTime));
                Each(all, "LateUpdate");
                EndOfFrame();
            }
            finally
            {
                Input.EndFrame();
                _inFrame = false;
            }
        }

        // frames of the given delta (1/targetFrameRate if none) until that much unscaled time passed
        public static void StepFor(float seconds, float deltaTime = 0f)
        {
            if (deltaTime <= 0f) deltaTime = 1f / targetFrameRate;
            for (float t = 0f; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
        }

        // frames in real time (targetFrameRate a second) for the given seconds; no time passes
        // between calls, so the game sees only the frames run here
        public static void RunFor(float seconds) { RunUntil(null, seconds); }

        // frames in real time until the condition holds (checked after each frame) or the time is up;
        // returns whether it held. Stops early when Application.Quit was called.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            double frame = 1.0 / targetFrameRate, prev = -frame, next = 0;
            do
            {
                double now = sw.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - prev, Time.maximumDeltaTime));
                prev = now;
                if (condition != null && condition()) return true;
                next += frame;
                double wait = next - sw.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                else next = sw.Elapsed.TotalSeconds;
            } while (sw.Elapsed.TotalSeconds < timeoutSeconds && !Application.isQuitting);
            return false;
        }

        // Runs build with Awake/OnEnable held back until it returns (as a loaded scene's objects
        // wake only after all their fields are set); scripts added here get scene placeholders.
        public static void Build(Action build)
        {
            _hold++;
            _building++;
            try { build(); }
            finally { _building--; Release(); }
        }

        // Clears every object, invoke, coroutine, registered resource and scene, Input and Time (tests).
        public static void Reset()
        {
            foreach (GameObject go in GameObject._all.ToArray())
                if (!go._destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (GameObject go in GameObject._all.ToArray()) DestroyNow(go);
            GameObject._all.Clear();
            _queue.Clear(); _destroyQueue.Clear(); _delayedDestroys.Clear(); _invokes.Clear(); _coroutines.Clear();
            _hold = _building = 0;
            exceptionCount = 0; lastException = null;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Application.Reset();
        }

        static List<Component> Snapshot()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in GameObject._all.ToArray())
                if (!go._destroyed && !IsAsset(go)) list.AddRange(go._components);
            return list;
        }

        static void Each(List<Component> all, string message)
        {
            foreach (Component c in all)
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && EnsureStarted(m)) CallMessage(m, message, null, false);
            }
        }

        // Start before the first Update; false while the script is not awake, active and enabled
        static bool EnsureStarted(MonoBehaviour m)
        {
            if (m._destroyed || !m._on) return false;
            if (!m._started)
            {
                m._started = true;
                IEnumerator routine = CallMessage(m, "Start", null, false) as IEnumerator;
                if (routine != null) StartCoroutine(m, routine, "Start");
            }
            return !m._destroyed && m._on;
        }

        // a built-in component's turn: its GameObject active, a Behaviour enabled
        static bool Live(Component c)
        {
            if (c._destroyed || c._gameObject == null || c._gameObject._destroyed) return false;
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null) return m._on;
            Behaviour b = c as Behaviour;
            return (b == null || b.enabled) && c._gameObject.activeInHierarchy;
        }

        internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject._asset; }
        // not found by Find/FindObjectsOfType: templates and placeholders
        internal static bool IsHidden(GameObject go) { GameObject r = go.transform.root.gameObject; return r._asset || r._placeholder; }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptionCount++;
            lastException = e;
            Debug.LogError(e.ToString());
            if (rethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        // ---- messages

        // the methods named so on the script's class chain, most derived first, any access level,
        // with the type of their one parameter (null when they take none)
        static KeyValuePair<MethodInfo, Type>[] Methods(Type type, string name)
        {
            KeyValuePair<MethodInfo, Type>[] found;
            if (_methods.TryGetValue((type, name), out found)) return found;
            List<KeyValuePair<MethodInfo, Type>> list = new List<KeyValuePair<MethodInfo, Type>>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == name && ps.Length <= 1 && !m.ContainsGenericParameters)
                        list.Add(new KeyValuePair<MethodInfo, Type>(m, ps.Length == 0 ? null : ps[0].ParameterType));
                }
            return _methods[(type, name)] = list.ToArray();
        }

        static KeyValuePair<MethodInfo, Type> FindMethod(Type type, string name, object value, bool withValue)
        {
            KeyValuePair<MethodInfo, Type> none = default(KeyValuePair<MethodInfo, Type>);
            foreach (KeyValuePair<MethodInfo, Type> m in Methods(type, name))
            {
                Type p = m.Value;
                if (p == null) { if (!withValue) return m; if (none.Key == null) none = m; }
                else if (withValue && (value == null ? !p.IsValueType : p.IsInstanceOfType(value))) return m;
            }
            return none;
        }

        // calls the message if the script has it; its result, or null
        internal static object CallMessage(Component c, string name, object value, bool withValue)
        {
            KeyValuePair<MethodInfo, Type> m = FindMethod(c.GetType(), name, value, withValue);
            if (m.Key == null) return null;
            try { return m.Key.Invoke(c, m.Value == null ? null : new object[] { value }); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static bool HasMessage(Component c, string name, object value, bool withValue)
        {
            return FindMethod(c.GetType(), name, value, withValue).Key != null;
        }

        // ---- Awake / OnEnable / OnDisable as activity changes

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c._gameObject;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), false))
                    foreach (Type need in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                        if (need != null && !need.IsAbstract && go.GetComponent(need) == null) go.AddComponent(need);
            if (c.GetType().Assembly != typeof(Object).Assembly) SceneData.ApplyDefaults(c, 0);
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null) return;
            m._sceneObject = _building > 0;
            Refresh(m);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go == null || go._destroyed) return;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null) Refresh(m);
            }
            foreach (Transform t in go.transform._children.ToArray()) RefreshTree(t.gameObject);
        }

        // brings the script's messages in line with its state: Awake when its GameObject is first
        // active, OnEnable/OnDisable as it turns on and off (coroutines stop when it goes inactive)
        internal static void Refresh(MonoBehaviour m)
        {
            if (m._destroyed || m._gameObject == null) return;
            if (_hold > 0)
            {
                if (!m._queued) { m._queued = true; _queue.Add(m); }
                return;
            }
            GameObject go = m._gameObject;
            bool active = !IsAsset(go) && go.activeInHierarchy;
            if (active && !m._awake)
            {
                m._awake = true;
                if (m._sceneObject && scenePlaceholders) SceneData.FillPlaceholders(m);
                CallMessage(m, "Awake", null, false);
                if (m._destroyed) return;
                active = !IsAsset(go) && go.activeInHierarchy;
            }
            bool on = active && m._awake && m.enabled;
            if (on && !m._on) { m._on = true; CallMessage(m, "OnEnable", null, false); }
            else if (!on && m._on) { m._on = false; CallMessage(m, "OnDisable", null, false); }
            if (!active) StopCoroutines(m, c => true);
        }

        internal static void Hold() { _hold++; }

        internal static void Release()
        {
            if (--_hold > 0) return;
            while (_queue.Count > 0)
            {
                MonoBehaviour[] list = _queue.ToArray();
                _queue.Clear();
                foreach (MonoBehaviour m in list) { m._queued = false; Refresh(m); }
            }
        }

        // ---- Destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay > 0f) _delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time._time + delay));
            else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyTree(go); return; }
            Component c = obj as Component;
            if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
            if (c == null) { obj._destroyed = true; return; }
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                if (m._on) { m._on = false; CallMessage(m, "OnDisable", null, false); }
                if (m._awake) CallMessage(m, "OnDestroy", null, false);
            }
            c._destroyed = true;
            if (c._gameObject != null) c._gameObject._components.Remove(c);
            DropPlaceholders(c);
        }

        static void DestroyTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null && m._on && !m._destroyed) { m._on = false; CallMessage(m, "OnDisable", null, false); }
                }
            foreach (GameObject go in tree)
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null && m._awake && !m._destroyed) CallMessage(m, "OnDestroy", null, false);
                }
            tree.RemoveAll(g => !g.transform.IsChildOf(root.transform)); // moved out in OnDestroy (back to a pool): kept
            foreach (GameObject go in tree)
            {
                go._destroyed = true;
                foreach (Component c in go._components) { c._destroyed = true; DropPlaceholders(c); }
                GameObject._all.Remove(go);
            }
            Transform p = root.transform._parent;
            if (p != null) { p._children.Remove(root.transform); root.transform._parent = null; }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            if (go._destroyed) return;
            tree.Add(go);
            foreach (Transform t in go.transform._children.ToArray()) Collect(t.gameObject, tree);
        }

        static void DropPlaceholders(Component c)
        {
            if (c._placeholders == null) return;
            foreach (GameObject p in c._placeholders) DestroyNow(p);
            c._placeholders = null;
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < _delayedDestroys.Count; i++)
                if (_delayedDestroys[i].Value <= Time._time)
                {
                    Destroy(_delayedDestroys[i].Key, 0f);
                    _delayedDestroys.RemoveAt(i--);
                }
            while (_destroyQueue.Count > 0)
            {
                Object o = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Application.LoadPendingLevel();
        }

        internal static bool inFrame { get { return _inFrame; } }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour m, string name, float time, float rate)
        {
            Invocation i = new Invocation();
            i.owner = m; i.name = name; i.due = Time._time + Math.Max(0f, time); i.rate = rate;
            _invokes.Add(i);
        }

        internal static void CancelInvoke(MonoBehaviour m, string name)
        {
            _invokes.RemoveAll(i => i.owner == (object)m && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour m, string name)
        {
            return _invokes.Exists(i => i.owner == (object)m && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in _invokes.ToArray())
            {
                if (i.owner._destroyed) { _invokes.Remove(i); continue; }
                // a repeating one catches up on every period that passed (at most 100 in a frame)
                for (int n = 0; n < 100 && i.due <= Time._time && _invokes.Contains(i) && !i.owner._destroyed; n++)
                {
                    if (i.rate > 0f) i.due += i.rate;
                    else if (i.rate == 0f) i.due = Time._time + 1e-9;
                    else _invokes.Remove(i);
                    if (!HasMessage(i.owner, i.name, null, false))
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    else CallMessage(i.owner, i.name, null, false);
                }
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (m._destroyed || !m.gameObject.activeInHierarchy || IsAsset(m.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c._owner = m;
            c._method = method;
            c._routines.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour m, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in _coroutines)
                if (c._owner == (object)m && which(c)) c._done = true;
            _coroutines.RemoveAll(c => c._done);
        }

        static bool Ready(Coroutine c)
        {
            object w = c._wait;
            if (w is WaitForSeconds) return Time._time >= c._resumeAt;
            if (w is Coroutine) return ((Coroutine)w)._done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            return Time.frameCount > c._frame;
        }

        // runs the coroutine to its next yield; a yielded IEnumerator runs nested in its place
        static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._routines.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c._done = true; return; }
                if (!more)
                {
                    c._routines.Pop();
                    if (c._routines.Count == 0) c._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c._routines.Push((IEnumerator)y); continue; }
                c._wait = y;
                c._frame = Time.frameCount;
                if (y is WaitForSeconds) c._resumeAt = Time._time + ((WaitForSeconds)y)._seconds;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done) continue;
                MonoBehaviour m = c._owner;
                if (m._destroyed || !m.gameObject.activeInHierarchy) { c._done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            _coroutines.RemoveAll(c => c._done);
        }
    }
}
