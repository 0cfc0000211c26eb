// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutine types, script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and converts to false.
    /// Fields marked [NonSerialized] here are bookkeeping that Instantiate does not copy.
    /// </summary>
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal readonly int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => _id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Clones a GameObject's whole hierarchy (or a component's object) at the root, in world space.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)EngineCore.Clone(original, null);
        /// <summary>Clones under parent, keeping the original's local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineCore.Clone(original, parent);

        /// <summary>Destroys at the end of the frame: a GameObject with its hierarchy, a component alone.</summary>
        public static void Destroy(Object obj) => EngineCore.QueueDestroy(obj);

        /// <summary>Keeps a root GameObject (and everything under it) through SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go._transform._parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects."); return; }
            go._keep = true;
        }
    }

    /// <summary>A node of the scene: a Transform plus components, with its own active flag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true, _keep;

        private string _tag = "Untagged";
        private int _layer;
        public string tag { get { return _tag; } set { _tag = value; } }
        public int layer { get { return _layer; } set { _layer = value; } }

        public GameObject(string name)
        {
            _name = name;
            EngineCore.Objects.Add(this);
            EngineCore.Attach(this, _transform = new Transform());
        }

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        /// <summary>Activating runs Awake (first time) and OnEnable down the hierarchy; deactivating runs OnDisable and stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) EngineCore.SetActiveTree(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; on an object active in the hierarchy its Awake and OnEnable run at once.
        /// Adding a RectTransform replaces the object's Transform (children and values kept).</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) ? EngineCore.MakeRect(this) : _transform;
            var c = (Component)Activator.CreateInstance(type);
            EngineCore.Attach(this, c);
            if (c is MonoBehaviour b && activeInHierarchy) EngineCore.Wake(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components) if (!c._destroyed && c is T x) return x;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components) if (!c._destroyed && c is T x) list.Add(x);
            return list.ToArray();
        }

        /// <summary>Depth-first search of this object and its children; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>(1);
            if (includeInactive || activeInHierarchy) Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(list, includeInactive, false);
            return list.ToArray();
        }

        /// <summary>This object, then its parents up to the root.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = _transform; t != null; t = t._parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        void Collect<T>(List<T> into, bool includeInactive, bool firstOnly)
        {
            foreach (var c in _components)
                if (!c._destroyed && c is T x) { into.Add(x); if (firstOnly) return; }
            foreach (var child in _transform._children)
                if (includeInactive || child.gameObject._activeSelf)
                {
                    child.gameObject.Collect(into, includeInactive, firstOnly);
                    if (firstOnly && into.Count > 0) return;
                }
        }

        /// <summary>Calls a message (found by name, zero or one parameter) on this object's enabled behaviours.</summary>
        internal void SendMessageInternal(string message, object arg)
        {
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour b && b._live && !b._destroyed) EngineCore.Call(b, message, arg);
        }
    }

    /// <summary>Something attached to a GameObject; create it with AddComponent, not with new.</summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject._transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        /// <summary>On an awake behaviour of an active object, switching runs OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b) EngineCore.EnabledChanged(b);
            }
        }
    }

    /// <summary>
    /// Base of the scripts. The engine calls their messages (Awake, OnEnable, Start, Update, LateUpdate,
    /// OnDisable, OnDestroy, ...) by name on the most derived class, private or not.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>_awoken: Awake ran; _started: Start ran; _live: OnEnable ran and OnDisable has not since.</summary>
        [NonSerialized] internal bool _awoken, _started, _live;

        /// <summary>Runs the routine at once up to its first yield; the rest runs on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineCore.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }

        /// <summary>Calls the named method (on the most derived class) after time seconds, unless this is destroyed first.</summary>
        public void Invoke(string methodName, float time) => EngineCore.AddInvoke(this, methodName, time);
    }

    /// <summary>Position, rotation and scale relative to the parent; children in sibling order.</summary>
    public class Transform : Component
    {
        internal Vector3 _localPosition = Vector3.zero;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>World scale, ignoring the skew that rotated parents would add.</summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Moves this under parent (null: the root), last among its siblings; with worldPositionStays the
        /// world pose is kept, otherwise the local values. Activation changes run Awake/OnEnable or OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                _localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            if (was != gameObject.activeInHierarchy) EngineCore.SetActiveTree(gameObject, !was);
        }

        /// <summary>Local space of this transform to world space.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        /// <summary>World space to the local space of this transform.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (_parent != null) point = _parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(_localRotation) * (point - _localPosition), _localScale);
        }

        /// <summary>Turns about the local axes (Space.Self), by the given degrees.</summary>
        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }

    /// <summary>A UI transform; anchoredPosition is a plain value (no layout is computed).</summary>
    public class RectTransform : Transform
    {
        private Vector2 _anchoredPosition;
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; } }
    }

    /// <summary>A data asset that lives outside the scene.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
    }

    /// <summary>A running coroutine, as StartCoroutine returns it (also something to yield on).</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal float _waitUntil;
        internal int _frame;
        internal bool _endOfFrame, _done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    // Script attributes: the editor reads them; here only SerializeField matters (Instantiate copies such fields).
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
        public string fileName;
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    /// <summary>Declares a needed component (not added automatically here: the scene builder adds it).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
