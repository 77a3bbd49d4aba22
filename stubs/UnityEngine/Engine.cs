// Stand-in for the Unity player loop: the registered scenes (build settings), the lifecycle calls
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, deferred Destroy,
// DontDestroyOnLoad, Find* and Instantiate with Unity's copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int steppedFrame;
        internal bool done;
    }

    public static class Engine
    {
        static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        static List<GameObject> _sceneRoots = new List<GameObject>();
        static readonly List<GameObject> _keptRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static bool _building;
        static AsyncOperation _loading;

        public static int frameCount { get; private set; }
        public static double time { get; private set; }

        /// <summary>Adds a scene to the build list; build makes its objects in code.</summary>
        public static void RegisterScene(string name, Action build) { _scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Loads the first registered scene, as the player does at launch.</summary>
        public static void Start() { LoadNow(0); }

        /// <summary>Runs one frame: Start, Update, coroutines, scene activation, then the deferred destroys.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            time += deltaTime;
            // Both times get the same value here, so no time scale ever applies.
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            foreach (var mb in _behaviours.ToList())
                if (!mb._destroyed && !mb._started && mb._awoken && mb.isActiveAndEnabled) { mb._started = true; Call(mb, "Start"); }
            foreach (var mb in _behaviours.ToList())
                if (!mb._destroyed && mb._started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var c in _coroutines.ToList()) if (c.steppedFrame < frameCount && Ready(c.waitFor)) Step(c);
            _coroutines.RemoveAll(c => c.done);
            if (_loading != null) Advance(_loading);
            Input.EndFrame();
            foreach (var d in _destroyQueue.ToList())
                if (d.Value <= time + 1e-6) { _destroyQueue.Remove(d); DestroyNow(d.Key); }
        }

        /// <summary>Destroys everything and forgets the scenes, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (var g in _sceneRoots.Concat(_keptRoots).ToList()) DestroyNow(g);
            _scenes.Clear(); _coroutines.Clear(); _destroyQueue.Clear();
            _loading = null; frameCount = 0; time = 0;
            LeanTween.Clear();
            CloudConnectorCore.Clear();
            Input.Clear();
            Random.InitState(Environment.TickCount);
        }

        /// <summary>
        /// Only finished loads and downloads hold a coroutine here. Any other yielded value,
        /// including a Coroutine, resumes it on the next frame, unlike Unity, which waits for a
        /// nested coroutine to finish.
        /// </summary>
        static bool Ready(object wait)
        {
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is WWW www) return www.isDone;
            return true;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frameCount;
            if (c.owner._destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            try
            {
                if (c.routine.MoveNext()) c.waitFor = c.routine.Current;
                else c.done = true;
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) _coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        // ---- scenes -------------------------------------------------------------------------

        internal static AsyncOperation LoadAsync(int index)
        {
            _loading = new AsyncOperation { sceneIndex = index };
            return _loading;
        }

        internal static int SceneIndex(string name) { return _scenes.FindIndex(s => s.Key == name); }

        static void Advance(AsyncOperation op)
        {
            // Loading takes a while: progress climbs to 0.9 and waits there for activation.
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.05f);
            else if (op.allowSceneActivation)
            {
                _loading = null;
                LoadNow(op.sceneIndex);
                op.progress = 1;
                op.isDone = true;
            }
        }

        static void LoadNow(int index)
        {
            foreach (var g in _sceneRoots.ToList()) DestroyNow(g);
            _sceneRoots = new List<GameObject>();
            _building = true;
            try { _scenes[index].Value(); }
            finally { _building = false; }
            foreach (var g in _sceneRoots.ToList()) Wake(g);
            SceneManager.OnLoaded();
        }

        internal static void AddRoot(GameObject g) { if (!_sceneRoots.Contains(g)) _sceneRoots.Add(g); }
        internal static void RemoveRoot(GameObject g) { _sceneRoots.Remove(g); _keptRoots.Remove(g); }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target is Component c ? c.gameObject : target as GameObject;
            while (g != null && g.transform.parent != null) g = g.transform.parent.gameObject;
            if (g != null && _sceneRoots.Remove(g)) _keptRoots.Add(g);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            // The listing order here is fixed: kept roots first, then scene roots in the order
            // they were added, each depth-first with parents before children. Unity promises no
            // order for Find* results, and Session.Find ranks matches by this one.
            var stack = new Stack<GameObject>(_keptRoots.Concat(_sceneRoots).Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (g._destroyed || !g.activeSelf) continue;
                yield return g;
                for (int i = g.transform._children.Count - 1; i >= 0; i--) stack.Push(g.transform._children[i].gameObject);
            }
        }

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            return typeof(GameObject) == typeof(T) ? ActiveObjects().Cast<T>() : ActiveObjects().SelectMany(g => g.GetComponents<T>()).ToList();
        }

        // ---- lifecycle ----------------------------------------------------------------------

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (_methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return _methods[key] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                // Any lifecycle method that returns IEnumerator is run as a coroutine here. Unity
                // does this for Start, but it rejects Update as a coroutine.
                if (m.Invoke(mb, null) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
                if (!_building && c.gameObject.activeInHierarchy) Enable(mb);
            }
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb._awoken) { mb._awoken = true; Call(mb, "Awake"); }
            if (!mb._destroyed && mb.enabled && !mb._onEnabled && mb.gameObject.activeInHierarchy) { mb._onEnabled = true; Call(mb, "OnEnable"); }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb._awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Enable(mb); else Disable(mb);
        }

        static void Wake(GameObject g)
        {
            if (g._destroyed || !g.activeInHierarchy) return;
            foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) if (!mb._destroyed) Enable(mb);
            foreach (var child in g.transform._children.ToList()) Wake(child.gameObject);
        }

        static void Sleep(GameObject g)
        {
            foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) Disable(mb);
            foreach (var child in g.transform._children.ToList()) if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (_building || g._destroyed) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Wake(g);
            else if (!now && wasActive) Sleep(g);
        }

        // ---- destroy ------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) _destroyQueue.Add(new KeyValuePair<Object, float>(obj, (float)time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Sleep(g);
                Dispose(g);
                if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
                else RemoveRoot(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); Gone(mb); }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void Dispose(GameObject g)
        {
            foreach (var child in g.transform._children.ToList()) Dispose(child.gameObject);
            foreach (var c in g._components.ToList())
            {
                if (c is MonoBehaviour mb) Gone(mb);
                c._destroyed = true;
            }
            g._destroyed = true;
        }

        static void Gone(MonoBehaviour mb)
        {
            if (mb._awoken) Call(mb, "OnDestroy");
            _behaviours.Remove(mb);
            StopCoroutines(mb);
        }

        // ---- instantiate --------------------------------------------------------------------

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Only game objects and components can be instantiated.");
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone._name = source._name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            if (parent != null) { clone.transform._parent = parent; parent._children.Add(clone.transform); }
            else AddRoot(clone);
            foreach (var mb in clone.GetComponentsInChildren<MonoBehaviour>(true)) _behaviours.Add(mb);
            if (!_building) Wake(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source._name, source._activeSelf);
            map[source] = g;
            foreach (var c in source._components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._go = g;
                g._components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform._children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = g.transform;
                g.transform._children.Add(cc.transform);
            }
            return g;
        }

        static readonly object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = to.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = Copy(f.GetValue(from), f.FieldType, map);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map)
        {
            if (typeof(Delegate).IsAssignableFrom(type)) return Skip;
            // A null reference stays null in the clone here. Unity's serializer gives null fields
            // of serializable classes, arrays and lists a new empty value when instantiating.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is UnityEventBase e) return e.CloneFor(map);
            if (type.IsValueType) return type.Namespace == "UnityEngine" || type.IsSerializable ? value : Skip;
            if (value is Array a)
            {
                Type et = type.GetElementType();
                var copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object v = Copy(a.GetValue(i), et, map);
                    if (v == Skip) return Skip;
                    copy.SetValue(v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    object v = Copy(item, et, map);
                    if (v == Skip) return Skip;
                    list.Add(v);
                }
                return list;
            }
            if (type.IsSerializable && !type.IsAbstract)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
