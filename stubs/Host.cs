// Stand-in for the Unity player loop: the host (the example or a test) registers scene builders,
// steps frames of 1/30 s and forwards the player's input. Scripts' messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, OnApplicationPause, OnRenderImage, OnGUI) are called by
// name through reflection, private ones too. What the stand-ins would show or send outside (a
// sound, a URL, an ad, a purchase, a notification) goes to Reports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every Step advances time by this fixed amount, unlike the Unity player, whose frames
        /// last as long as they really take.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Tuple<MonoBehaviour, string, float>> _invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Action> _deferred = new List<Action>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static string _pendingScene;
        static int _building;

        internal static bool MakingAsset;
        internal static int Frame;
        internal static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

        /// <summary>What the stand-ins reported since the host last cleared it.</summary>
        public static readonly List<string> Reports = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string SceneName { get; private set; }

        public static void Report(string line) { Reports.Add(line); }

        public static void RegisterScene(string name, Action builder) { _scenes[name] = builder; }

        /// <summary>Makes a prefab: an asset that lives only in its copies.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            MakingAsset = true;
            try { return new GameObject(name, components); }
            finally { MakingAsset = false; }
        }

        public static void LoadScene(string name)
        {
            _pendingScene = name;
            EndOfFrame();
        }

        internal static void RequestScene(string name) { _pendingScene = name; }

        /// <summary>Runs a host action (a button, a contact, a key) inside a frame, then ends that frame.</summary>
        public static void Dispatch(Action action)
        {
            Guard(action);
            EndOfFrame();
        }

        public static void PressKey(KeyCode key) { KeysUp.Add(key); }

        public static void Pause(bool paused)
        {
            Dispatch(() => Broadcast("OnApplicationPause", paused));
        }

        public static void Gui() { Dispatch(() => Broadcast("OnGUI")); }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Step();
        }

        public static void Step()
        {
            Frame++;
            Time.Advance(FrameTime);

            Action[] deferred = _deferred.ToArray();
            _deferred.Clear();
            foreach (Action action in deferred) Guard(action);

            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b._onEnabled && !b._started && !b._destroyed)
                {
                    b._started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in Live<Behaviour>())
                if (b._onEnabled && b._started && !b._destroyed) Call(b, "Update");

            foreach (var invoke in _invokes.ToArray())
            {
                if (invoke.Item3 > Time.time) continue;
                _invokes.Remove(invoke);
                if (!Object.IsNull(invoke.Item1)) Call(invoke.Item1, invoke.Item2);
            }

            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (Object.IsNull(co._owner) || !co._owner.gameObject.activeInHierarchy) co._done = true;
                else if (Ready(co)) Advance(co);
            }
            _coroutines.RemoveAll(c => c._done);

            // The source and destination textures are new each frame and nothing is drawn into
            // them, unlike Unity, which hands over the rendered camera image.
            RenderTexture source = new RenderTexture { width = Screen.width, height = Screen.height };
            foreach (Camera cam in Camera.allCameras)
                foreach (Component c in cam.gameObject._components.ToArray())
                    if (c is Behaviour b && b._onEnabled) Call(c, "OnRenderImage", source, new RenderTexture { width = source.width, height = source.height });

            KeysUp.Clear();
            EndOfFrame();
        }

        /// <summary>Destroys every object, kept ones too, and drops what is pending: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) DestroyNow(go);
            _destroys.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            _deferred.Clear();
            Reports.Clear();
            KeysUp.Clear();
            _pendingScene = null;
            QuitRequested = false;
            Time.timeScale = 1f;
        }

        /// <summary>Runs an action at the start of the next frame, as an SDK's answer arrives.</summary>
        public static void Later(Action action) { _deferred.Add(action); }

        static void EndOfFrame()
        {
            foreach (var pair in _destroys.ToArray())
            {
                if (pair.Value > Time.time) continue;
                _destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
            while (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                foreach (GameObject go in _objects.ToArray())
                    if (go.transform.parent == null && !go._keep) DestroyNow(go);
                SceneName = name;
                _building++;
                // A name that was never registered makes the dictionary lookup throw
                // KeyNotFoundException out of the frame after the old roots are already destroyed,
                // where Unity logs an error and keeps the current scene.
                try { Guard(_scenes[name]); }
                finally { _building--; }
                foreach (GameObject go in _objects.ToArray()) RefreshObject(go);
            }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Fault(e); }
        }

        static void Fault(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Report("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
            Debug.LogError(e);
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in _objects)
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (c is T t) list.Add(t);
            return list;
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in Live<Behaviour>())
                if (b._onEnabled && !b._destroyed) Call(b, message, args);
        }

        internal static void Register(GameObject go) { if (!go._asset) _objects.Add(go); }

        internal static GameObject Root(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        internal static void MakeAsset(GameObject go)
        {
            go._asset = true;
            _objects.Remove(go);
            foreach (Transform child in go.transform._children) MakeAsset(child.gameObject);
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in _objects)
                if (!go._destroyed && go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        internal static Object[] FindAll(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in _objects)
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go._components)
                    if (type.IsInstanceOfType(c) && !c._destroyed) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        /// <summary>Brings a component's messages up to date with its object: Awake once alive and
        /// active, then OnEnable or OnDisable as it becomes enabled or not.</summary>
        internal static void Refresh(Component c)
        {
            GameObject go = c._gameObject;
            // While a scene builder or Clone runs, _building is above zero, so Awake waits until
            // the build ends and EndOfFrame or Clone refreshes the objects; Unity instead wakes an
            // active component as soon as it is created.
            bool alive = !c._destroyed && !go._destroyed && !go._asset && _building == 0 && go.activeInHierarchy;
            if (alive && !c._awoken)
            {
                c._awoken = true;
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b == null || !c._awoken) return;
            bool on = !c._destroyed && !go._destroyed && go.activeInHierarchy && b._enabled;
            if (on && !b._onEnabled)
            {
                b._onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!on && b._onEnabled)
            {
                b._onEnabled = false;
                Call(b, "OnDisable");
            }
        }

        static void RefreshObject(GameObject go)
        {
            foreach (Component c in go._components.ToArray()) Refresh(c);
        }

        internal static void RefreshTree(GameObject go)
        {
            RefreshObject(go);
            foreach (Transform child in go.transform._children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g._components.ToArray())
                        if (c is Behaviour b && b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g._components.ToArray())
                    {
                        if (c._awoken) Call(c, "OnDestroy");
                        c._destroyed = true;
                    }
                    g._destroyed = true;
                    _objects.Remove(g);
                }
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform._children) Collect(child.gameObject, tree);
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            }
            _methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name when the component has it; an exception is reported, as the player logs it and goes on.</summary>
        internal static bool Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, args);
                // Any message returning IEnumerator is started as a coroutine, Awake and Update
                // included, unlike Unity, which allows this for Start and some event messages but
                // not for Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (Exception e) { Fault(e); }
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(Tuple.Create(owner, method, Time.time + delay));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _routine = routine };
            Advance(co);
            if (!co._done) _coroutines.Add(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            if (co._wait is WaitForSeconds) return Time.time >= co._resumeAt;
            if (co._wait is Coroutine inner) return inner._done;
            return Frame >= co._resumeFrame;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co._routine.MoveNext(); }
            catch (Exception e) { Fault(e); more = false; }
            if (!more) { co._done = true; return; }
            co._wait = co._routine.Current;
            if (co._wait is WaitForSeconds w) co._resumeAt = Time.time + w._seconds;
            // Any yielded value other than WaitForSeconds or a Coroutine, whatever its type, only
            // waits until the next frame's coroutine pass; a WaitForEndOfFrame, which Unity
            // resumes later in the same frame, would also wait a frame here.
            co._resumeFrame = Frame + 1;
        }

        /// <summary>Instantiate: copies an object tree with its components and points references
        /// inside the tree at the copies.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<GameObject, GameObject>>();
            _building++;
            try
            {
                GameObject root = CopyTree(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var pair in pairs)
                {
                    for (int i = 0; i < pair.Key._components.Count; i++)
                        CopyFields(pair.Key._components[i], pair.Value._components[i], map);
                }
                Transform rt = root.transform;
                if (parent != null) rt.SetParent(parent, worldSpace);
                if (position.HasValue) rt.position = position.Value;
                // The rotation is set as local, unlike Unity's Instantiate, which takes it in
                // world space; the two give different results only under a rotated parent.
                if (rotation.HasValue) rt.localRotation = rotation.Value;
            }
            finally { _building--; }
            if (!pairs[0].Value._asset)
                foreach (var pair in pairs) RefreshObject(pair.Value);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, _active = source._active };
            map[source] = copy;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(source, copy));
            _objects.Add(copy);
            foreach (Component c in source._components)
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                if (c is Transform t)
                {
                    var ct = (Transform)cc;
                    ct.localPosition = t.localPosition;
                    ct.localRotation = t.localRotation;
                    ct.localScale = t.localScale;
                }
                if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform._parent = copy.transform;
                copy.transform._children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type type = value.GetType();
            // Only generic lists are copied element by element; an array or other collection keeps
            // the same instance, and its references are not pointed at the copies, unlike Unity,
            // which copies serialized arrays.
            if (value is IList list && type.IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in list) result.Add(CopyValue(item, map));
                return result;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object result = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, result, map);
                return result;
            }
            return value;
        }
    }
}
