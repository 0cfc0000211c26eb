// Stand-in for the engine's player loop (UnityEngine): the host's frame step, script messages, activation, coroutines, Invoke, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host (the example program, the tests) drives the engine with.</summary>
    public static class EngineHost
    {
        /// <summary>Seconds per frame (fixed step).</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>When true, an exception thrown by a script propagates out of Step instead of being printed.</summary>
        public static bool ThrowOnError;

        /// <summary>
        /// One frame: clock, Start (pending), Update, coroutines, Invoke calls, physics, LateUpdate,
        /// end-of-frame coroutines, the destroy queue, then a pending scene load.
        /// </summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.NewFrame();
            var behaviours = EngineCore.Behaviours.ToArray();
            foreach (var b in behaviours)
                if (b._live && !b._started) { b._started = true; EngineCore.Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b._live && b._started) EngineCore.Call(b, "Update");
            EngineCore.RunCoroutines(false);
            EngineCore.RunInvokes();
            Physics.Simulate(FrameTime);
            foreach (var b in behaviours)
                if (b._live && b._started) EngineCore.Call(b, "LateUpdate");
            EngineCore.RunCoroutines(true);
            EngineCore.FlushDestroyQueue();
            SceneManager.LoadPending();
            EngineCore.Compact();
        }

        /// <summary>Steps until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time._time + seconds;
            while (Time._time + 1e-6 < end) Step();
        }

        /// <summary>OnApplicationQuit on every behaviour of an active object, then PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            foreach (var b in EngineCore.Behaviours.ToArray())
                if (!b._destroyed && b._awoken && b.gameObject.activeInHierarchy) EngineCore.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// For tests: destroys every object (kept ones too; their OnDisable/OnDestroy run, errors only printed),
        /// clock back to 0, pending invokes, coroutines, destroys and scene loads dropped, input cleared.
        /// </summary>
        public static void Reset()
        {
            bool throwOnError = ThrowOnError;
            ThrowOnError = false;
            try
            {
                foreach (var g in EngineCore.Objects.ToArray())
                    if (!g._destroyed && g._transform._parent == null) EngineCore.DestroyNow(g);
            }
            finally { ThrowOnError = throwOnError; }
            foreach (var g in EngineCore.Objects)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            EngineCore.Objects.Clear();
            EngineCore.Behaviours.Clear();
            EngineCore.Coroutines.Clear();
            EngineCore.Invokes.Clear();
            EngineCore.DestroyQueue.Clear();
            SceneManager.Clear();
            Time.Reset();
            Input.Reset();
        }
    }

    /// <summary>The engine's internals behind the object model and the host.</summary>
    internal static class EngineCore
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        /// <summary>An Invoke request: the method to call on owner once the clock reaches at.</summary>
        internal struct PendingInvoke { public MonoBehaviour owner; public string method; public double at; }
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        const double Eps = 1e-4;

        // ---- messages ----

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The first method of that name (zero or one parameter) from the most derived class up.</summary>
        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!_methods.TryGetValue(type, out byName)) _methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
            return byName[name] = found;
        }

        /// <summary>Calls a message if the script has it; a returned IEnumerator runs as a coroutine. False if missing.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            object result;
            try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e)
            {
                Report(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e, b.GetType().Name + "." + name);
                return true;
            }
            if (result is IEnumerator routine) StartCoroutine(b, routine);
            return true;
        }

        /// <summary>A script error: thrown on when EngineHost.ThrowOnError, else one line on stderr and the frame goes on.</summary>
        internal static void Report(Exception e, string where)
        {
            if (EngineHost.ThrowOnError) ExceptionDispatchInfo.Capture(e).Throw();
            string at = e.StackTrace?.Split('\n')[0].Trim();
            Console.Error.WriteLine($"[engine] {e.GetType().Name} in {where}: {e.Message.Replace('\n', ' ')} {at}");
        }

        // ---- components and activation ----

        internal static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour b) Behaviours.Add(b);
        }

        /// <summary>Awake (once) then OnEnable (if enabled), for a behaviour whose object is active in the hierarchy.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (b._destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b._awoken) { b._awoken = true; Call(b, "Awake"); }
            if (b._enabled && !b._live && !b._destroyed && b.gameObject.activeInHierarchy) { b._live = true; Call(b, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour b)
        {
            StopCoroutines(b);
            if (b._live) { b._live = false; Call(b, "OnDisable"); }
        }

        /// <summary>The object became active (on) or inactive in the hierarchy: messages down the subtree, depth first,
        /// components in order.</summary>
        internal static void SetActiveTree(GameObject root, bool on)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree, false);
            foreach (var g in tree)
                foreach (var c in g._components.ToArray())
                    if (c is MonoBehaviour b && !b._destroyed)
                    {
                        if (on) Wake(b);
                        else Sleep(b);
                    }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b._enabled) { if (b._awoken) Wake(b); }
            else if (b._live) { b._live = false; Call(b, "OnDisable"); }
        }

        /// <summary>Pre-order list of go and its descendants (with all: also those under inactive children).</summary>
        static void CollectTree(GameObject go, List<GameObject> into, bool all)
        {
            into.Add(go);
            foreach (var child in go._transform._children)
                if (all || child.gameObject._activeSelf) CollectTree(child.gameObject, into, all);
        }

        /// <summary>Swaps the object's Transform for a RectTransform with the same values, parent and children.</summary>
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go._transform is RectTransform existing) return existing;
            var old = go._transform;
            var rt = new RectTransform { _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale, _parent = old._parent, _gameObject = go };
            rt._children.AddRange(old._children);
            foreach (var child in rt._children) child._parent = rt;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            go._components[go._components.IndexOf(old)] = rt;
            go._transform = rt;
            old._destroyed = true;
            return rt;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj._destroyed || DestroyQueue.Contains(obj)) return;
            DestroyQueue.Add(obj);
        }

        internal static void FlushDestroyQueue()
        {
            while (DestroyQueue.Count > 0)
            {
                var batch = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        /// <summary>OnDisable (if enabled and active) then OnDestroy (if awoken); a GameObject takes its whole hierarchy along.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var tree = new List<GameObject>();
                    CollectTree(go, tree, true);
                    foreach (var g in tree)
                        foreach (var c in g._components.ToArray())
                            if (c is MonoBehaviour b) Sleep(b);
                    foreach (var g in tree)
                        foreach (var c in g._components.ToArray())
                            if (c is MonoBehaviour b && b._awoken && !b._destroyed) Call(b, "OnDestroy");
                    foreach (var g in tree)
                    {
                        g._destroyed = true;
                        foreach (var c in g._components) c._destroyed = true;
                    }
                    go._transform._parent?._children.Remove(go._transform);
                    go._transform._parent = null;
                    break;
                case Component component:
                    if (component is MonoBehaviour mb)
                    {
                        Sleep(mb);
                        if (mb._awoken) Call(mb, "OnDestroy");
                    }
                    component._destroyed = true;
                    component._gameObject._components.Remove(component);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        /// <summary>Drops destroyed objects and finished coroutines from the engine's lists.</summary>
        internal static void Compact()
        {
            Objects.RemoveAll(g => g._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
            Coroutines.RemoveAll(c => c._done || c._owner._destroyed);
            Invokes.RemoveAll(i => i.owner._destroyed);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{b.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = b, _routine = routine };
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in Coroutines) if (ReferenceEquals(c._owner, b)) c._done = true;
        }

        /// <summary>Runs the routine to its next yield and reads what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            c._frame = Time.frameCount;
            c._endOfFrame = false;
            c._waitUntil = 0f;
            bool more;
            try { more = c._routine.MoveNext(); }
            catch (Exception e) { c._done = true; Report(e, c._owner.GetType().Name + " coroutine"); return; }
            if (!more) { c._done = true; return; }
            switch (c._routine.Current)
            {
                case WaitForSeconds w: c._waitUntil = Time.time + w._seconds; break;
                case WaitForEndOfFrame _: c._endOfFrame = true; break;
            }
        }

        /// <summary>endOfFrame false: those due after Update (null: next frame; WaitForSeconds: its time reached).
        /// True: those waiting for the end of the frame.</summary>
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c._done || c._owner._destroyed || c._endOfFrame != endOfFrame) continue;
                if (!endOfFrame && (c._frame == Time.frameCount || Time.time + Eps < c._waitUntil))
                    continue;
                Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay) => Invokes.Add(new PendingInvoke { owner = b, method = method, at = Time._time + delay });

        /// <summary>Calls the Invoke requests that are due, earliest first; those of destroyed behaviours are dropped.</summary>
        internal static void RunInvokes()
        {
            var due = Invokes.FindAll(i => Time._time + Eps >= i.at);
            if (due.Count == 0) return;
            Invokes.RemoveAll(i => Time._time + Eps >= i.at);
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (var i in due)
                if (!i.owner._destroyed && !Call(i.owner, i.method))
                    Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
        }

        // ---- Instantiate ----

        static readonly object Skip = new object();
        static readonly Assembly StubsAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Clones original's whole GameObject hierarchy: new components (constructors run), then their copied
        /// fields (see Fields), references into the hierarchy pointed at the clones. Under a parent the local pose
        /// is kept; at the root the world pose. Returns the clone matching original.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcRoot, null, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root._name = srcRoot._name + "(Clone)";
            var t = root._transform;
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            else
            {
                t._localPosition = srcRoot._transform.position;
                t._localRotation = srcRoot._transform.rotation;
            }
            root.SetActive(srcRoot._activeSelf);
            return map[original];
        }

        /// <summary>New objects and components mirroring src's subtree; the clone's root stays inactive until wired.</summary>
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src._name) { tag = src.tag, layer = src.layer };
            go._activeSelf = parent != null && src._activeSelf;
            if (src._transform is RectTransform) MakeRect(go);
            map[src] = go;
            map[src._transform] = go._transform;
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
            foreach (var c in src._components.ToArray())
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in src._transform._children.ToArray()) CloneTree(child.gameObject, go._transform, map);
            return go;
        }

        /// <summary>
        /// The fields Instantiate copies, base classes included. Skipped always: static, readonly, [NonSerialized],
        /// delegates. Declared in the stand-ins' assembly (Stubs): every other field. Declared in game scripts:
        /// public or [SerializeField] ones only.
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] cached;
            if (_fields.TryGetValue(type, out cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (t.Assembly == StubsAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        /// <summary>
        /// Engine objects: their clone if inside the cloned hierarchy, else the same reference. Strings and
        /// structs as they are; arrays, List&lt;T&gt; and [Serializable] classes copied deeply by the same rule.
        /// Anything else (delegates, dictionaries, other classes) is skipped: the clone keeps its own value.
        /// </summary>
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object mapped;
            if (v is Object o) return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
            var type = v.GetType();
            if (v is string || type.IsValueType) return v;
            if (v is Array array && array.Rank == 1)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Element(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) copy.Add(Element(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
                CopyFields(v, copy, map);
                return copy;
            }
            return Skip;
        }

        static object Element(object item, Dictionary<Object, Object> map)
        {
            var v = CopyValue(item, map);
            return v == Skip ? item : v;
        }
    }
}
