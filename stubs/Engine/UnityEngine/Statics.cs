// Stand-in for Unity's static services (UnityEngine): Time, Debug, Application, Screen, PlayerPrefs
// (kept in a file under persistentDataPath), Resources (text files from the Resources folder,
// prefabs from the player's table, blank placeholders for art), Input (fed by the player's
// commands), Physics (taps and trigger contacts, no physics engine) and JsonUtility (through LitJson).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static int frameCount { get { return EngineRuntime.FrameCount; } }
        public static float unscaledDeltaTime { get; private set; }
        static float frameDelta, levelLoadTime;
        internal static bool inFixedStep;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        internal static void BeginFrame(float dt)
        {
            // realtimeSinceStartup advances by the frame's step here, not by wall-clock time as in
            // Unity.
            unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
            frameDelta = dt * timeScale; time += frameDelta;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { time = unscaledTime = realtimeSinceStartup = frameDelta = unscaledDeltaTime = levelLoadTime = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            lock (EngineRuntime.LogLock)
            {
                EngineRuntime.Log.WriteLine(kind + (message == null ? "Null" : message.ToString()));
                EngineRuntime.Log.Flush();
            }
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogError(object message, Object context) { Write("[error] ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
        public static void LogException(Exception e) { Write("[exception] ", e); }
        /// <summary>
        /// Both draw nothing here; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always Android here, whatever the host, unlike Unity, which reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineRuntime.PersistentDataPath); return EngineRuntime.PersistentDataPath; } }
        public static string dataPath { get { return EngineRuntime.DataPath; } }
        /// <summary>Inside the APK, as Unity gives it on Android.</summary>
        public static string streamingAssetsPath { get { return "jar:file://" + dataPath + "!/assets"; } }
        /// <summary>
        /// The same folder as persistentDataPath here; Unity gives a separate cache folder.
        /// </summary>
        public static string temporaryCachePath { get { return persistentDataPath; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static int targetFrameRate = 30;
        public static bool runInBackground;
        /// <summary>
        /// Fixed here; Unity returns the version from the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Always local network here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Only sets a flag for the runtime, where Unity's player exits.
            EngineRuntime.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the address here; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed at a 1080x1920 portrait screen of 440 dpi; Unity reports
        /// the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 440; } }
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout;
        public static bool autorotateToPortrait, autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortraitUpsideDown;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    /// <summary>Kept in PlayerPrefs.txt in persistentDataPath, one "key\ttype\tvalue" line each.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;
        static string FilePath { get { return Path.Combine(EngineRuntime.PersistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != FilePath) Reload();
                return prefs;
            }
        }
        internal static void Reload()
        {
            lock (typeof(PlayerPrefs))
            {
                prefs = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (!File.Exists(FilePath)) return;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split(new[] { '\t' }, 3);
                    if (p.Length < 3) continue;
                    string key = Unescape(p[0]), v = Unescape(p[2]);
                    prefs[key] = p[1] == "i" ? (object)int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                }
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else b.Append(s[i]);
            }
            return b.ToString();
        }
        static void Set(string key, object v)
        {
            // Every set rewrites the whole file at once here; Unity keeps changes in memory until
            // Save or quit.
            lock (typeof(PlayerPrefs)) { Prefs[key] = v; Save(); }
        }
        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                Directory.CreateDirectory(EngineRuntime.PersistentDataPath);
                File.WriteAllLines(FilePath, Prefs.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                    + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))).ToArray());
            }
        }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        static object Get(string key) { lock (typeof(PlayerPrefs)) { object v; return Prefs.TryGetValue(key, out v) ? v : null; } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { return Get(key) as string ?? def; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int def) { object v = Get(key); return v is int ? (int)v : def; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float def) { object v = Get(key); return v is float ? (float)v : def; }
        public static bool HasKey(string key) { return Get(key) != null; }
        public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) { Prefs.Remove(key); Save(); } }
        public static void DeleteAll() { lock (typeof(PlayerPrefs)) { Prefs.Clear(); Save(); } }
        /// <summary>Every key and value, for the player's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() { lock (typeof(PlayerPrefs)) return Prefs.OrderBy(p => p.Key).ToList(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(EngineRuntime.ResourcesPath, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                o = new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else if (type == typeof(GameObject) || type == typeof(Object))
            {
                o = EngineRuntime.BuildAsset(path, name);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = Load<GameObject>(path);
                return g == null ? null : g.GetComponent(type);
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4) { name = name };
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(AudioClip)) o = AudioClip.Create(name, 8000, 1, 8000, false);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            cache[key] = o;
            return o;
        }
        /// <summary>
        /// Frees nothing and is done at once here, and UnloadAsset below does nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDoneField = true, progressField = 1 }; }
        public static void UnloadAsset(Object o) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 userAcceleration { get; internal set; }
        public Vector3 gravity { get; internal set; }
        public Vector3 rotationRate { get; internal set; }
        public Quaternion attitude { get; internal set; }
        public float updateInterval { get; set; }
    }

    /// <summary>Fed by the player's commands before each frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static Touch[] touchList = new Touch[0];
        static readonly Gyroscope gyroscope = new Gyroscope { attitude = Quaternion.identity, gravity = new Vector3(0, -1, 0) };
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get { return gyroscope; } }
        public static bool multiTouchEnabled = true;
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int i) { return touchList[i]; }
        // KeyCode.Mouse0-2 are the mouse buttons, as in Unity.
        static bool Mouse(KeyCode k, bool[] state) { return k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2 && state[k - KeyCode.Mouse0]; }
        public static bool GetKey(KeyCode k) { return held.Contains(k) || Mouse(k, mouseHeld); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k) || Mouse(k, mouseDown); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k) || Mouse(k, mouseUp); }
        public static bool GetMouseButton(int b) { return mouseHeld[b]; }
        public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
        public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
        /// <summary>
        /// Always 0 here, for any axis name; Unity reads the input axis.
        /// </summary>
        public static float GetAxis(string axis) { return 0; }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Any(x => x); } }

        // The player's side.
        static readonly List<Action> queued = new List<Action>();
        /// <summary>Runs each action before one frame, one per frame, in order.</summary>
        public static void QueueFrames(params Action[] frames) { lock (queued) queued.AddRange(frames); }
        public static bool Busy { get { lock (queued) return queued.Count > 0; } }
        public static void PressKey(KeyCode k) { down.Add(k); held.Add(k); }
        public static void ReleaseKey(KeyCode k) { held.Remove(k); up.Add(k); }
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed && !mouseHeld[0]) mouseDown[0] = true;
            if (!pressed && mouseHeld[0]) mouseUp[0] = true;
            mouseHeld[0] = pressed;
        }
        public static void SetTouches(params Touch[] t) { touchList = t; }
        public static void SetGyro(Vector3 userAcceleration) { gyroscope.userAcceleration = userAcceleration; }
        internal static void BeginFrame()
        {
            Action a = null;
            lock (queued) if (queued.Count > 0) { a = queued[0]; queued.RemoveAt(0); }
            if (a != null) a();
        }
        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); touchList = new Touch[0]; acceleration = Vector3.zero;
            gyroscope.userAcceleration = Vector3.zero; lock (queued) queued.Clear();
            for (int i = 0; i < 3; i++) mouseHeld[i] = mouseDown[i] = mouseUp[i] = false;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
    }

    /// <summary>No physics engine: a ray hits the object that the player's last tap named.</summary>
    public static class Physics
    {
        public static GameObject tapTarget;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
        /// <summary>
        /// The ray, distance and layer mask are ignored: any active tap target is hit, while Unity
        /// hits only colliders along the ray within range and mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            if (tapTarget == null || !tapTarget.activeInHierarchy) return false;
            Vector3 p = tapTarget.transform.position;
            hit.collider = tapTarget.GetComponent<Collider>();
            hit.point = p;
            hit.distance = Vector3.Distance(ray.origin, p);
            hit.normal = -ray.direction;
            return true;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }
        public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { if (ignore) ignored.Add(Math.Min(a, b) + "/" + Math.Max(a, b)); else ignored.Remove(Math.Min(a, b) + "/" + Math.Max(a, b)); }
        static readonly HashSet<string> ignored = new HashSet<string>();

        /// <summary>Sends OnTriggerEnter and OnTriggerExit as enabled colliders of active objects meet and part.</summary>
        internal static void Step(HashSet<string> contacts)
        {
            // Contacts are tested as spheres from Center and Radius, and any overlapping pair gets
            // trigger messages; Unity sends them only where a trigger collider and a rigidbody are
            // involved, and also sends OnTriggerStay, which this stub never does.
            List<Collider> all = EngineRuntime.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<string>();
            var pairs = new Dictionary<string, Collider[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || ignored.Contains(Math.Min(a.gameObject.layer, b.gameObject.layer) + "/" + Math.Max(a.gameObject.layer, b.gameObject.layer))) continue;
                    if (Vector3.Distance(a.Center, b.Center) >= a.Radius + b.Radius) continue;
                    string key = a.GetInstanceID() + "/" + b.GetInstanceID();
                    now.Add(key); pairs[key] = new[] { a, b };
                    if (!contacts.Contains(key))
                    {
                        EngineRuntime.SendToObject(a.gameObject, "OnTriggerEnter", b);
                        EngineRuntime.SendToObject(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            foreach (string key in contacts.Except(now).ToList())
            {
                string[] ids = key.Split('/');
                Collider a = all.FirstOrDefault(c => c.GetInstanceID().ToString() == ids[0]), b = all.FirstOrDefault(c => c.GetInstanceID().ToString() == ids[1]);
                if (a != null && b != null) { EngineRuntime.SendToObject(a.gameObject, "OnTriggerExit", b); EngineRuntime.SendToObject(b.gameObject, "OnTriggerExit", a); }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Through LitJson, calling ISerializationCallbackReceiver on the way.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type t)
        {
            object o = LitJson.JsonMapper.ToObject(json, t);
            Walk(o, r => r.OnAfterDeserialize());
            return o;
        }
        public static string ToJson(object o) { return ToJson(o, false); }
        /// <summary>
        /// pretty is ignored here; Unity indents the output when it is true.
        /// </summary>
        public static string ToJson(object o, bool pretty)
        {
            Walk(o, r => r.OnBeforeSerialize());
            return LitJson.JsonMapper.ToJson(o);
        }
        static void Walk(object o, Action<ISerializationCallbackReceiver> act)
        {
            if (o == null || o is string || o.GetType().IsPrimitive || o is Object) return;
            IEnumerable list = o as IEnumerable;
            if (list != null) { foreach (object x in list) Walk(x, act); return; }
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string)) Walk(f.GetValue(o), act);
            ISerializationCallbackReceiver r = o as ISerializationCallbackReceiver;
            if (r != null) act(r);
        }
    }
}
