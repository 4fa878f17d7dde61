// Stand-in for the Unity object model (UnityEngine.Object, Component, Behaviour, GameObject; Unity engine,
// not available here): GameObjects hold components and a Transform; lookups by type and name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int _nextId = 1;
        [NoClone] internal int _instanceId = _nextId++;
        [NoClone] internal bool _destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return _instanceId; }

        // Unity compares a destroyed object equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed;
            bool bNull = ReferenceEquals(b, null) || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && _destroyed); }
        public override int GetHashCode() { return _instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public partial class Component : Object
    {
        [NoClone] internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
        public override string name { get { return _gameObject == null ? base.name : _gameObject.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }

        // Engine hooks for built-in components (physics, animation, audio ...): the frame loop calls
        // EngineUpdate once a frame with the scaled delta time and EngineFixedUpdate at each fixed step,
        // for components whose GameObject is active (and, for a Behaviour, that are enabled).
        internal virtual void EngineUpdate(float deltaTime) { }
        internal virtual void EngineFixedUpdate(float fixedDeltaTime) { }
        // Called on a clone made by Instantiate after its fields were copied, so a built-in component
        // can rebuild private state it must not share with its source.
        internal virtual void EngineAfterClone() { }
    }

    public partial class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; OnEnabledChanged(value); }
        }

        // the frame loop's part (OnEnable/OnDisable messages) is done where messages are sent
        internal virtual void OnEnabledChanged(bool value) { }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        Transform _transform;
        internal bool _active = true;
        // _asset: a prefab template registered with Resources (no messages, not found);
        // _ddol: kept by scene loads; _placeholder: a blank scene-default object (not found)
        internal bool _asset, _ddol, _placeholder;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _all.Add(this);
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject._active) return false;
                return true;
            }
        }

        // Unity 3.x: active is the object's own flag
        public bool active { get { return _active; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (_active == value || _destroyed) return;
            _active = value;
            OnActiveChanged(value);
        }

        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            for (int i = 0; i < _transform.childCount; i++)
                _transform.GetChild(i).gameObject.SetActiveRecursively(state);
        }

        // the frame loop's part (OnEnable/OnDisable messages) is done where messages are sent
        partial void OnActiveChanged(bool value);

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            OnComponentAdded(c);
            return c;
        }
        // the frame loop's part (scene defaults, Awake/OnEnable) is done where messages are sent
        partial void OnComponentAdded(Component c);

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !_active) return;
            list.AddRange(GetComponents(type));
            for (int i = 0; i < _transform.childCount; i++)
                _transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, list);
        }

        // every live GameObject (roots and children), in creation order; used by Find and the frame loop
        internal static readonly List<GameObject> _all = new List<GameObject>();
    }
}
