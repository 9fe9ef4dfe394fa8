// Stand-in for the Unity engine's object model: Object with Unity's null rules, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform and ScriptableObject. The life
// cycle that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        internal bool _destroyed;
        string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }
        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other == null ? _destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Host.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Host.Clone(original, parent, instantiateInWorldSpace, null, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Host.Root(go)._keep = true;
        }

        public static Object[] FindObjectsOfType(Type type) { return Host.FindAll(type); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])Host.FindAll(typeof(T)); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable runs on the new instance here, unlike Unity's CreateInstance, which
        /// calls them.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _asset;
        internal bool _keep;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _asset = Host.MakingAsset;
            Host.Register(this);
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset) { this.name = name; _asset = asset; }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Host.RefreshTree(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, as a button does.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
                if (c is MonoBehaviour) received |= Host.Call(c, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Host.Find(name); }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken, _onEnabled, _started;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Host.Refresh(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy && !_gameObject._asset; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal bool _done;
        internal object _wait;
        internal float _resumeAt;
        internal int _resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Positions are kept as translations: a child's world position is its parent's plus its own.</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            // The parent's rotation and scale are ignored, so a child at local (1, 0, 0) under a
            // parent at (5, 0, 0) is always at (6, 0, 0). Unity's Transform applies the parent's
            // rotation and scale as well.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent { get { return _parent; } }
        public Transform GetChild(int index) { return _children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays) position = world;
            if (p != null && p.gameObject._asset && !gameObject._asset) Host.MakeAsset(gameObject);
            if (wasActive != gameObject.activeInHierarchy) Host.RefreshTree(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These three are independent stored values that are not linked to each other or to
        /// localPosition. In Unity, setting anchoredPosition also moves offsetMin, offsetMax and
        /// the local position.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
