// Stand-in for the Unity engine (not Unity): the player loop that the engine runs, with a small entry
// of its own (Engine) through which the example registers scenes and prefabs, feeds keys and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<GameObject> pendingAwake = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int building;
        static int pendingScene = -1;
        static float fixedAccumulator;

        public static int frameCount { get; private set; }
        public static bool quit { get; private set; }
        /// <summary>Every line the engine printed since Reset (Debug.Log, scene loads, exceptions, the interface).</summary>
        public static readonly List<string> Lines = new List<string>();
        public static TextWriter Output = Console.Out;

        class Invocation { public MonoBehaviour target; public string method; public float at, rate; }

        // ---- the example's entry ----

        /// <summary>Clears the world: no objects, scenes, prefabs, keys or time.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invocations.Clear(); toDestroy.Clear();
            pendingAwake.Clear(); resources.Clear(); scenes.Clear(); Lines.Clear(); Input.Clear();
            building = 0; pendingScene = -1; fixedAccumulator = 0; frameCount = 0; quit = false;
            Time.Reset(); Physics2D.Reset(); Random.InitState(1); PlayerPrefs.Reload();
            SceneManager.active = new Scene { name = "", buildIndex = -1 };
        }

        /// <summary>Adds a scene to the build's scene list, in order.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>Registers an object under Resources (for Resources.Load).</summary>
        public static void AddResource(string name, Object obj) { resources[name] = obj; }

        /// <summary>Makes an object (with its children) a prefab: outside the scene, not updated or found, only cloned.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.prefab = true;
            pendingAwake.RemoveAll(g => g.IsPrefab);
            return obj;
        }

        /// <summary>Builds objects as a scene does: Awake and OnEnable once the build is done.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) AwakePending();
        }

        /// <summary>Loads a scene of the build list now (the first scene at start).</summary>
        public static void LoadSceneNow(int index)
        {
            foreach (GameObject go in Roots().ToArray())
                if (!go.dontDestroy) DestroyNow(go);
            SceneManager.active = new Scene { name = scenes[index].Key, buildIndex = index };
            Print("Loaded scene " + index + " \"" + scenes[index].Key + "\"");
            Build(scenes[index].Value);
        }

        /// <summary>Runs one frame of the player loop (one fixed step of 0.02 s of real time).</summary>
        public static void Step()
        {
            frameCount++;
            // Real time advances a fixed 0.02 s per Step, and deltaTime is always 0.02 ×
            // timeScale, whereas Unity measures the actual frame time; here elapsed time depends
            // only on how many frames are stepped.
            Time.realtimeSinceStartup += 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;

            StartPending();
            fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in behaviours.ToArray()) if (Ready(b)) CallMessage(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }

            StartPending();
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Ready(b)) CallMessage(b, "Update");
            RunInvocations();
            RunCoroutines();
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Ready(b)) CallMessage(b, "LateUpdate");

            EndOfFrame();
        }

        /// <summary>Ends the run as Application.Quit does.</summary>
        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            // This only sets quit and sends OnApplicationQuit: no objects are destroyed, and Step
            // still runs if called. Unity's player ends the application, and the editor ignores
            // Quit.
            foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.destroyed) CallMessage(b, "OnApplicationQuit");
        }

        public static void Print(string line)
        {
            line = string.Format("[{0,7:F2}] {1}", Time.realtimeSinceStartup, line);
            Lines.Add(line);
            Output.WriteLine(line);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Live()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsPrefab) yield return go;
        }

        internal static List<GameObject> Roots()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in objects) if (!go.destroyed && !go.prefab && go.transform.parent == null) l.Add(go);
            return l;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Added(Component c, bool clone = false)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (clone) return;
            if (building > 0 || c.gameObject.IsPrefab) { if (!pendingAwake.Contains(c.gameObject)) pendingAwake.Add(c.gameObject); return; }
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void AwakePending()
        {
            List<GameObject> l = new List<GameObject>(pendingAwake);
            pendingAwake.Clear();
            foreach (GameObject go in l)
                if (!go.destroyed && !go.IsPrefab && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Wake((MonoBehaviour)c);
        }

        internal static void AwakeClone(GameObject go)
        {
            if (building > 0) { pendingAwake.Add(go); foreach (Transform t in go.transform) AwakeClone(t.gameObject); return; }
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            foreach (Transform t in go.transform) AwakeClone(t.gameObject);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; CallMessage(b, "Awake"); }
            if (b.enabled_ && !b.destroyed && b.gameObject.activeInHierarchy) CallMessage(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.IsPrefab || building > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (nowActive) Wake(b);
                else
                {
                    if (b.enabled_ && b.awoken) CallMessage(b, "OnDisable");
                    StopCoroutines(b, co => true);
                }
            }
            foreach (Transform t in go.transform) if (t.gameObject.activeSelf_) ActiveChanged(t.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || !m.awoken || !b.gameObject.activeInHierarchy || b.gameObject.IsPrefab) return;
            CallMessage(m, b.enabled_ ? "OnEnable" : "OnDisable");
        }

        static bool Ready(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled_ && b.gameObject.activeInHierarchy; }

        static void StartPending()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && Ready(b)) { b.started = true; CallMessage(b, "Start"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void EndOfFrame()
        {
            List<KeyValuePair<Object, float>> due = toDestroy.FindAll(p => p.Value <= Time.time);
            toDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
            Input.EndFrame();
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadSceneNow(s); }
            if (frameCount % 200 == 0)
            {
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform) DestroyNow(t.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
                return;
            }
            Component comp = (Component)obj;
            DestroyComponent(comp, comp.gameObject.activeInHierarchy);
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.awoken)
            {
                if (active && b.enabled_) CallMessage(b, "OnDisable");
                CallMessage(b, "OnDestroy");
                StopCoroutines(b, co => true);
                CancelInvoke(b, null);
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0)
            {
                Print("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingScene = i;
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Print("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = index;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        static void CallMessage(MonoBehaviour b, string name) { Call(b, name, null); }

        /// <summary>Calls a message by name (private too); an exception is printed and ends only that call.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
            }
            catch (TargetInvocationException e) { PrintException(e.InnerException); }
            return true;
        }

        static void PrintException(Exception e)
        {
            Print(e.GetType().FullName + ": " + e.Message);
            Print("  " + (e.StackTrace ?? "").Split('\n')[0].Trim());
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner && which(co)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.steppedFrame = frameCount;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { PrintException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
                co.waitingFor = cur;
                if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.steppedFrame == frameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                object w = co.waitingFor;
                // Only WaitForSeconds and another Coroutine hold a coroutine back here. Null and
                // any other yielded object, such as WaitForEndOfFrame or WaitForFixedUpdate,
                // resume on the next frame's pass after Update, whereas Unity resumes those at the
                // end of the frame or after the fixed step.
                if (w is WaitForSeconds && Time.time < co.resumeAt) continue;
                if (w is Coroutine && !((Coroutine)w).done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour b, string method, float time, float rate)
        {
            invocations.Add(new Invocation { target = b, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            invocations.RemoveAll(i => i.target == (object)b && (method == null || i.method == method));
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.target.destroyed) { invocations.Remove(i); continue; }
                if (Time.time < i.at || !i.target.gameObject.activeInHierarchy) continue;
                if (i.rate > 0) i.at += i.rate; else invocations.Remove(i);
                Call(i.target, i.method, null);
            }
        }
    }

    /// <summary>Instantiate: clones an object with its children and components, references inside it pointing at the clone.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Engine.AwakeClone(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag; go.activeSelf_ = src.activeSelf_;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                if (c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parent_ = t;
                t.children.Add(cc.transform);
            }
            foreach (Component n in go.components) if (n is MonoBehaviour) Engine.Added(n, true);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "go" || f.Name == "awoken" || f.Name == "started" || f.Name == "parent_" || f.Name == "children" || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engineType)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in (IList)v) l.Add(CopyValue(o, map, engineType));
                return l;
            }
            if (!engineType && !v.GetType().IsValueType && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(v.GetType());
                CopyFields(v, n, v.GetType(), map);
                return n;
            }
            // Any other reference, such as a Dictionary, a delegate or an instance of a class
            // without [Serializable], ends up shared by the original and the clone. Unity does not
            // serialize such fields, so its clone keeps the value its own initializers give.
            return v;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        internal static void Reset() { time = 0; deltaTime = 0; realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; timeScale = 1; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to Engine.Print with a time stamp and this prefix, not to a console with a
        /// log type and stack trace as in Unity.
        /// </summary>
        public static void Log(object message) { Engine.Print("Debug.Log: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    public static class Application
    {
        static string persistent;
        /// <summary>The Assets folder beside the built program.</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        /// <summary>Where saves and PlayerPrefs go; a run or a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { string p = persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(p); return p; }
            // Unity's persistentDataPath is read-only; this setter also drops the loaded
            // PlayerPrefs, so the next read loads from the new folder.
            set { persistent = value; PlayerPrefs.Reload(); }
        }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 and writable, whereas Unity reports the actual window
        /// size through read-only properties.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Resources
    {
        /// <summary>
        /// Returns only objects registered with Engine.AddResource under exactly this path; nothing
        /// is read from a Resources folder as in Unity.
        /// </summary>
        public static Object Load(string path) { Object o; return Engine.resources.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Uses System.Text.Json with fields included, so public properties are written and private
        /// [SerializeField] fields are not. Unity's JsonUtility does the reverse and handles
        /// serialized fields only.
        /// </summary>
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>PlayerPrefs: persisted to a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        internal static void Reload() { prefs = null; }
        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return prefs;
            }
        }
        /// <summary>
        /// Every Set rewrites the whole JSON file at once, while Unity keeps changes in memory
        /// until PlayerPrefs.Save or quitting; there is no string type, HasKey, DeleteKey or Save
        /// here.
        /// </summary>
        static void Set(string key, string value) { Prefs[key] = value; File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(prefs)); }
        static string Get(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : null; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Values here follow declaration order, so Escape is 4 and A is 21, not Unity's numbers;
        /// casting a KeyCode to or from int gives other results.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Keys as the example sets them: GetKeyDown is true in the frame a key goes down.</summary>
    public static class Input
    {
        /// <summary>
        /// Only key state is kept: there is no GetKeyUp, GetMouseButton or GetAxis, and
        /// mousePosition is a writable field that changes only when set from outside, unlike
        /// Unity's read-only property.
        /// </summary>
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }
        internal static void Clear() { held.Clear(); down.Clear(); mousePosition = Vector3.zero; }
        internal static void EndFrame() { down.Clear(); }

        public static KeyCode Parse(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(Parse(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(Parse(name)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static int sceneCountInBuildSettings { get { return Engine.scenes.Count; } }
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}
