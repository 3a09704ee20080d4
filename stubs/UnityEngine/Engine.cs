// Stand-in for the Unity engine (not the real engine): the player loop and the host's side of it
// (Engine), with the Time, Input, Screen, Application, Debug, PlayerPrefs and SceneManager it feeds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does for a scene: loads it (the host builds it in code), sends Awake,
    /// Start and Update in execution order, runs coroutines, renders the cameras, destroys at the
    /// end of the frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>The scene builders by build index, for SceneManager.LoadScene.</summary>
        public static readonly List<Action> scenes = new List<Action>();

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        private static int nextId, holding, sceneToLoad = -1;
        private static bool inEndOfFrame;

        /// <summary>Back to edit mode with nothing in the scene, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            scenes.Clear();
            sceneToLoad = -1;
            Application.isPlaying = false;
            Application.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Gizmos.lines.Clear();
            Camera.onPostRender = null;
        }

        /// <summary>Marks an object as a prefab: outside the scene, it gets no messages.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        /// <summary>Loads scenes[index], as the player does at start and on SceneManager.LoadScene.</summary>
        public static void Load(int index) => Load(scenes[index]);

        /// <summary>Unloads the scene (not what is kept on load), builds the new one, then wakes it.</summary>
        public static void Load(Action build)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(go);
            Application.isPlaying = true;
            holding++;
            try { build(); }
            finally { holding--; }
            foreach (var c in Sorted(SceneComponents())) if (Ready(c)) Wake(c);
        }

        /// <summary>One frame of dt seconds of real time.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            var behaviours = Sorted(SceneComponents().OfType<Behaviour>()).ToList();
            foreach (var b in behaviours)
            {
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Each frame sends scripts only Start and Update, which Unity also does. Unity's
            // player also sends FixedUpdate and LateUpdate, which this loop never calls.
            foreach (var b in behaviours) if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
            RunCoroutines();
            Render();
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                Load(index);
            }
        }

        /// <summary>Frames of dt seconds until that much real time has run.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Frame(dt);
        }

        /// <summary>The editor's gizmo pass: OnDrawGizmos on every active object, into Gizmos.lines.</summary>
        public static void DrawGizmos()
        {
            Gizmos.lines.Clear();
            foreach (var b in SceneComponents().OfType<Behaviour>().ToList()) if (b.gameObject.activeInHierarchy) Send(b, "OnDrawGizmos");
        }

        internal static void RequestLoad(int index) => sceneToLoad = index;

        internal static IEnumerable<Component> SceneComponents() =>
            objects.Where(o => !o.destroyed && !o.transform.root.gameObject.isPrefab).SelectMany(o => o.components).OrderBy(c => c.id).ToList();

        private static IEnumerable<T> Sorted<T>(IEnumerable<T> components) where T : Component =>
            components.OrderBy(c => Order(c.GetType())).ThenBy(c => c.id).ToList();

        private static int Order(Type t)
        {
            if (!orders.TryGetValue(t, out int order))
                orders[t] = order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return order;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component c)
        {
            c.id = nextId++;
            if (Ready(c)) Wake(c);
        }

        private static bool Ready(Component c) =>
            Application.isPlaying && holding == 0 && !c.awoken && !c.destroyed && c.gameObject.activeInHierarchy
            && !c.gameObject.transform.root.gameObject.isPrefab;

        /// <summary>Wakes what has not woken in a hierarchy that is now active in the scene.</summary>
        internal static void AwakeHierarchy(GameObject go)
        {
            if (holding > 0 || !Application.isPlaying) return;
            foreach (var c in Sorted(go.GetComponentsInChildren<Component>())) if (Ready(c)) Wake(c);
        }

        private static void Wake(Component c)
        {
            c.awoken = true;
            // Only Awake is sent here. Unity follows Awake with OnEnable for a behaviour that is
            // active and enabled.
            Send(c, "Awake");
        }

        /// <summary>Calls a message by name, private ones too; an exception is logged, as in Unity.</summary>
        internal static bool Send(Component c, string name, params object[] args)
        {
            var method = Find(c.GetType(), name, args.Length);
            if (method == null) return false;
            try
            {
                method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return messages[(type, name, parameters)] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            var yielded = co.routine.Current;
            co.frame = Time.frameCount;
            co.late = inEndOfFrame;
            co.endOfFrame = yielded is WaitForEndOfFrame;
            co.until = yielded is WaitForSeconds wait ? Time.time + wait.seconds : float.NegativeInfinity;
        }

        /// <summary>
        /// null resumes next frame, WaitForSeconds once that much scaled time has run, WaitForEndOfFrame
        /// at the end of this frame; a coroutine ends with its object or when the object turns inactive.
        /// </summary>
        private static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (inEndOfFrame ? co.endOfFrame && (co.frame < Time.frameCount || !co.late) : !co.endOfFrame && co.frame < Time.frameCount && Time.time >= co.until) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>The renderer's part: each camera gets OnPreCull, OnRenderImage and its post-render callback.</summary>
        private static void Render()
        {
            foreach (var cam in SceneComponents().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToList())
            {
                var behaviours = cam.gameObject.components.OfType<Behaviour>().Where(b => b.enabled).ToList();
                foreach (var b in behaviours) Send(b, "OnPreCull");
                var effects = behaviours.Where(b => !b.destroyed && Find(b.GetType(), "OnRenderImage", 2) != null).ToList();
                var source = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
                for (int i = 0; i < effects.Count; i++)
                {
                    var destination = i == effects.Count - 1 ? cam.targetTexture : new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
                    Send(effects[i], "OnRenderImage", source, destination);
                    source = destination;
                }
                Camera.onPostRender?.Invoke(cam);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                    // The object and its children are only marked destroyed and unlinked, and no
                    // OnDisable or OnDestroy is sent on this path. Unity sends both to the scripts
                    // of a destroyed object.
                    go.destroyed = true;
                    foreach (var c in go.components) c.destroyed = true;
                    go.transform.SetParent(null, false);
                    objects.Remove(go);
                    break;
                case Component c:
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
            }
        }

        /// <summary>
        /// Copies a whole hierarchy with its components and their serialized fields; references to
        /// objects inside the copied hierarchy point at the copies. The copy wakes once it is whole.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            holding++;
            GameObject copy;
            try
            {
                GameObject Copy(GameObject src, Transform into)
                {
                    var types = src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
                    var dst = new GameObject(src.name, types) { tag = src.tag };
                    dst.SetActive(src.activeSelf);
                    map[src] = dst;
                    map[src.transform] = dst.transform;
                    if (into != null) dst.transform.SetParent(into, false);
                    // Only the local position and rotation are copied, plus the two anchors of a
                    // RectTransform. Unity's Instantiate also copies the local scale and the rest
                    // of the transform's state.
                    dst.transform.localPosition = src.transform.localPosition;
                    dst.transform.localRotation = src.transform.localRotation;
                    if (src.transform is RectTransform srcRect && dst.transform is RectTransform dstRect)
                    {
                        dstRect.anchorMin = srcRect.anchorMin;
                        dstRect.anchorMax = srcRect.anchorMax;
                    }
                    foreach (var c in src.components.Skip(1).ToList()) map[c] = dst.AddComponent(c.GetType());
                    foreach (Transform child in src.transform) Copy(child.gameObject, dst.transform);
                    return dst;
                }
                copy = Copy(source, null);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                else
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                }
            }
            finally { holding--; }
            AwakeHierarchy(copy);
            return (T)map[original];
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Serialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// Unity's rule for the scripts: public or [SerializeField] fields; the engine's own
        /// components keep all their state.
        /// </summary>
        private static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || type == typeof(string) || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = time = 0;
            frameCount = 0;
        }
    }

    /// <summary>Fed by the host: keys held (down and up are the frame's edges), axes, mouse position.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static bool anyKeyDown => now.Any(k => !before.Contains(k));
        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws an ArgumentException for an axis
        /// name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Takes effect at the start of the next frame, as the device's state does.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void BeginFrame()
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            now.Clear();
            before.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720. Unity reports the real size of the window or screen.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static bool isPlaying { get; internal set; }
        public static event LogCallback logMessageReceived;
        /// <summary>Raised by Quit; the host ends.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();

        /// <summary>
        /// The stack trace passed to the handlers is always empty here. Unity passes the stack of
        /// the logging call.
        /// </summary>
        internal static void Log(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        internal static void Reset()
        {
            logMessageReceived = null;
            quitting = null;
        }
    }

    /// <summary>Writes to the console and to Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void Assert(bool condition, object message) => Assert(condition, message, null);

        public static void Assert(bool condition, object message, Object context)
        {
            // The context argument is ignored. Unity uses it to select that object in the editor
            // when the message is clicked.
            if (!condition) Write(LogType.Assert, "Assertion failed: " + message);
        }

        public static void ClearDeveloperConsole()
        {
            if (!Console.IsOutputRedirected) Console.Clear();
        }

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Log(text, type);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Exclaim = 33, Period = 46,
        Alpha1 = 49, Alpha5 = 53,
        Question = 63,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, P = 112, R = 114,
        Delete = 127,
        Keypad3 = 259,
        End = 279,
        Mouse0 = 323, Mouse1
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
