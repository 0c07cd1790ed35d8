// Stand-in for the Unity engine (not Unity's code): the life cycle, coroutines, scenes, input, time and
// saved preferences. EngineHost is not Unity's either: it holds the few calls a host makes (register
// scenes, set input, run one frame, start afresh).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public object wait; public double until; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<MonoBehaviour> building;
        internal static string activeScene, pendingScene;
        internal static double now;
        static int frame;

        /// <summary>What the scripts threw; Unity logs it and goes on, and so does this.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> Roots { get { return objects.Where(g => g.transform.parent == null).ToList(); } }

        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void SetMouse(bool held, float x, float y) { Input.held = held; Input.mousePosition = new Vector3(x, y, 0f); }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        /// <summary>Forgets every object, scene, routine, input and the preferences read so far.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Roots) Object.Destroy(g);
            behaviours.Clear(); routines.Clear(); scenes.Clear(); Errors.Clear(); Input.keys.Clear();
            Input.held = Input.wasHeld = false;
            pendingScene = activeScene = null;
            now = 0; frame = 0;
            AudioListener.volume = 1f;
            PlayerPrefs.data = null;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines, then a scene change.</summary>
        public static void Frame()
        {
            frame++;
            behaviours.RemoveAll(b => b.destroyed);
            Each(null);
            Each("FixedUpdate");
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            Resume(true);
            now += Time.deltaTime;
            Input.wasHeld = Input.held;
            Input.keys.Clear();
            if (pendingScene != null) Load(pendingScene);
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                // The enabled field is never checked, so a disabled behaviour still gets Start and
                // every update call here, unlike Unity, which skips behaviours that are not
                // enabled.
                if (b.destroyed || !b.awoken || !b.gameObject.activeInHierarchy) continue;
                if (!b.started) { b.started = true; Call(b, "Start"); }
                if (method != null) Call(b, method);
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || b.enabledNow || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledNow || !b.gameObject.activeInHierarchy) return;
            b.enabledNow = true;
            Call(b, "OnEnable");
        }

        internal static void Enable(GameObject g)
        {
            if (building != null) return;
            foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (building != null) building.Add(b); else Wake(b);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject g = Clone(original, parent);
            if (building == null && g.activeInHierarchy) Enable(g);
            return g;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject g = new GameObject(original.name) { tag = original.tag, active = original.active };
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)g.transform;
            to.SetParent(parent);
            to.localPosition = from.localPosition; to.localScale = from.localScale; to.localRotation = from.localRotation;
            to.sizeDelta = from.sizeDelta; to.offsetMin = from.offsetMin; to.offsetMax = from.offsetMax;
            MethodInfo copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Component c in original.components.Skip(1))
            {
                // MemberwiseClone leaves every reference field pointing where the original's did,
                // while Unity remaps references inside the copied hierarchy to the matching
                // copies.
                Component k = (Component)copy.Invoke(c, null);
                g.Attach(k);
                MonoBehaviour b = k as MonoBehaviour;
                if (b == null) continue;
                b.awoken = b.started = b.enabledNow = false;
                behaviours.Add(b);
                if (building != null) building.Add(b);
            }
            foreach (Transform child in original.transform.children) Clone(child.gameObject, to);
            return g;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.steps.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.wait = r.steps.Current;
            r.frame = frame;
            WaitForSeconds w = r.wait as WaitForSeconds;
            if (w != null) r.until = now + w.seconds - 1e-6;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if ((r.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (r.wait is WaitForSeconds ? now < r.until : !endOfFrame && r.frame == frame) continue;
                Step(r);
            }
        }

        static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject g in Roots)
                if (!g.kept) Object.Destroy(g);
            activeScene = name;
            building = new List<MonoBehaviour>();
            // A name with no registered scene throws here, where Unity logs an error and loads
            // nothing.
            scenes.First(s => s.Key == name).Value();
            List<MonoBehaviour> built = building;
            building = null;
            built.ForEach(Wake);
        }

        internal static string SceneName(int index) { return scenes[index].Key; }
    }

    public sealed class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds for every frame, unlike Unity, where deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    /// <summary>
    /// Only two keys exist here, unlike Unity's full set of key codes.
    /// </summary>
    public enum KeyCode { C, T }

    public static class Input
    {
        internal static bool held, wasHeld;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The button argument is ignored, so every button reads the one held state, unlike Unity,
        /// which tracks each button on its own.
        /// </summary>
        public static bool GetMouseButton(int button) { return held; }
        public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    namespace SceneManagement
    {
        public struct Scene { public string name { get; internal set; } }

        public static class SceneManager
        {
            public static void LoadScene(int index) { EngineHost.pendingScene = EngineHost.SceneName(index); }
            public static void LoadScene(string name) { EngineHost.pendingScene = name; }
            public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
        }
    }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // Unity derives this path from the platform and the company and product names,
                // while here it comes from the environment or from the home folder.
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>Kept in PlayerPrefs.txt, a line a key: "int KEY VALUE" or "string KEY VALUE".</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split(' ', 3)).Where(p => p.Length == 3))
                        data[p[1]] = p[0] == "int" ? int.Parse(p[2]) : (object)p[2];
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        /// <summary>
        /// Only this call writes the file, unlike Unity, which also saves preferences when the
        /// application quits.
        /// </summary>
        public static void Save() { File.WriteAllLines(FilePath, Data.Select(p => (p.Value is int ? "int " : "string ") + p.Key + " " + p.Value)); }
    }
}
