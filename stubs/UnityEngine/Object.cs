// Stand-in for UnityEngine's object model: Object (with Unity's fake null), GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform, and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    public class Object
    {
        static int _nextId;
        [NonSerialized] readonly int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal string _name = string.Empty;

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        public int GetInstanceID() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Instantiate(original, parent); }

        public static T FindObjectOfType<T>() where T : Object { return Engine.FindAll<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            _name = name;
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t._go = this;
            _components.Add(t);
            Engine.AddRoot(this);
            foreach (var c in components.Where(c => c != typeof(RectTransform) && c != typeof(Transform))) AddComponent(c);
        }

        internal GameObject(string name, bool activeSelf) { _name = name; _activeSelf = activeSelf; }

        public Transform transform { get { return (Transform)_components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            _components.Add(c);
            Engine.Added(c);
            return c;
        }

        public Component GetComponent(Type type) { return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
        public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(c => !((Component)(object)c)._destroyed); }
        public T[] GetComponents<T>() { return _components.OfType<T>().Where(c => !((Component)(object)c)._destroyed).ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform._children.ToList()) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default(T);
        }

        public static GameObject Find(string name) { return Engine.ActiveObjects().FirstOrDefault(g => g._name == name); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _started, _onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(gameObject, was);
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }

        public Transform GetChild(int index) { return _children[index]; }
        public Transform Find(string name) { return _children.FirstOrDefault(c => c.gameObject._name == name); }
        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
