// Stand-in for Unity's player loop: scenes, the life cycle of objects and scripts (Awake, OnEnable,
// Start, Update, FixedUpdate, LateUpdate, coroutines, Invoke, Destroy at the end of the frame,
// DontDestroyOnLoad, scene loads at the end of the frame), messages found by name, cloning and the
// wiring of inspector fields that no scene file fills. The player (stubs/Player) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Runs an imitation of Unity's player loop over static state. New objects go into the active
    /// scene, into the DontDestroyOnLoad scene, or into the build target while something is being
    /// built. Frame then runs these steps in order: pending Start calls, fixed steps, Update,
    /// coroutines, Invoke, LateUpdate, end-of-frame destruction and any pending scene load.
    /// Life-cycle messages are looked up by reflection and called by name. Unlike Unity, inspector
    /// references that no scene file filled are found or made here by field name.
    /// </summary>
    public static class EngineRuntime
    {
        public class SceneData
        {
            public string name;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        /// <summary>Builds the named scene's objects into the active scene; false when no such scene.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Builds the prefab at a Resources path; null when the table has none.</summary>
        public static Func<string, GameObject> PrefabBuilder;
        public static TextWriter Log = Console.Out;
        public static readonly object LogLock = new object();
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-player");
        public static string DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static string ResourcesPath { get { return Path.Combine(DataPath, "Resources"); } }
        public static bool QuitRequested;
        public static int FrameCount { get; private set; }

        internal static SceneData Active = new SceneData { name = "" };
        internal static readonly SceneData Keep = new SceneData { name = "DontDestroyOnLoad" };
        internal static int MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        static int building;
        static SceneData buildTarget;
        static string pendingScene;
        static float fixedAcc;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<string> contacts = new HashSet<string>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        public static string ActiveSceneName { get { return Active.name; } }

        /// <summary>Forgets every object and pending work, for a fresh start (each test).</summary>
        public static void Reset()
        {
            MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            foreach (GameObject g in Keep.roots.Concat(Active.roots).ToList()) DestroyNow(g);
            Keep.roots.Clear();
            Active = new SceneData { name = "" };
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); contacts.Clear();
            pendingScene = null; fixedAcc = 0; QuitRequested = false; FrameCount = 0;
            Time.Reset(); Input.Reset(); Physics.tapTarget = null; PlayerPrefs.Reload();
            Microphone.Present = true;
            SceneManagement.SceneManager.Reset();
            Vuforia.CameraDevice.ResetState(); Vuforia.TrackerManager.ResetState(); I2.Loc.LocalizationManager.ResetState();
        }

        // ---------- scenes ----------
        public static void LoadScene(string name) { pendingScene = name; }

        /// <summary>
        /// A scene name the builder does not know still replaces the current scene here. The active
        /// scene's objects are destroyed, an empty scene takes the new name, and only then is the
        /// error logged. Unity instead logs the error and keeps the current scene.
        /// </summary>
        static void LoadSceneNow(string name)
        {
            foreach (GameObject g in Active.roots.ToList()) DestroyNow(g);
            contacts.Clear();
            Active = new SceneData { name = name };
            Time.LevelLoaded();
            if (!Build(Active, () => SceneBuilder != null && SceneBuilder(name)))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            WireAndWake(Active.roots.SelectMany(Subtree).ToList());
        }

        /// <summary>Runs make with the objects it makes going into target (null: a prefab asset), and no life cycle yet.</summary>
        static T Build<T>(SceneData target, Func<T> make)
        {
            int saved = building; SceneData savedTarget = buildTarget;
            building++; buildTarget = target;
            try { return make(); }
            finally { building = saved; buildTarget = savedTarget; }
        }

        /// <summary>Builds the prefab asset at a Resources path, or a blank object named after it when the table has none; asset objects belong to no scene and get no life cycle.</summary>
        internal static GameObject BuildAsset(string path, string name)
        {
            return Build(null, () => (PrefabBuilder == null ? null : PrefabBuilder(path)) ?? new GameObject(name));
        }

        static void WireAndWake(List<GameObject> all)
        {
            foreach (GameObject g in all) foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wire(m);
            foreach (GameObject g in all) WakeObject(g);
        }

        internal static void Register(GameObject g)
        {
            SceneData target = building > 0 ? buildTarget : Active;
            g.scene = target;
            if (target != null) target.roots.Add(g);
        }

        internal static bool InWorld(GameObject g)
        {
            if (g == null) return false;
            GameObject r = g.transform.root.gameObject;
            return r.scene != null && !r.destroyed;
        }

        internal static void KeepOnLoad(GameObject root)
        {
            if (root.scene == null || root.scene == Keep) return;
            root.scene.roots.Remove(root);
            root.scene = Keep;
            Keep.roots.Add(root);
        }

        internal static void Reparent(GameObject g, GameObject newParent)
        {
            Transform t = g.transform;
            SceneData home = t.root.gameObject.scene;
            if (t.parentField != null) t.parentField.children.Remove(t);
            else if (g.scene != null) g.scene.roots.Remove(g);
            g.scene = null;
            bool was = g.activeInHierarchy;
            if (newParent == null)
            {
                t.parentField = null;
                g.scene = home ?? Active;
                g.scene.roots.Add(g);
            }
            else
            {
                t.parentField = newParent.transform;
                newParent.transform.children.Add(t);
            }
            if (was != g.activeInHierarchy && building == 0) ActivationChanged(g, !was);
        }

        public static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject d in Subtree(c.gameObject)) yield return d;
        }

        /// <summary>Every object of the active scene, then of DontDestroyOnLoad, parents before children.</summary>
        public static List<GameObject> AllObjects()
        {
            return Active.roots.Concat(Keep.roots).ToList().SelectMany(Subtree).Where(g => !g.destroyed).ToList();
        }

        internal static IEnumerable<Object> FindObjects(Type t, bool includeInactive)
        {
            return AllObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => t == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => !c.destroyed && t.IsInstanceOfType(c)).Cast<Object>());
        }

        // ---------- lookups that make what the missing scene files held ----------
        internal static GameObject FindOrMake(string path)
        {
            // Unlike a path lookup in Unity, which gives null when nothing matches, each missing
            // link of the path is made here: the first at the active scene's root, the rest as
            // children. Null comes back only when the last object exists but is inactive in the
            // hierarchy.
            string[] parts = path.Trim('/').Split('/');
            List<GameObject> all = AllObjects();
            GameObject first = all.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy)
                ?? all.FirstOrDefault(g => g.name == parts[0]);
            if (first == null)
            {
                first = new GameObject(parts[0], Active);
            }
            Transform t = first.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                Transform c = t.children.FirstOrDefault(x => x.gameObject.name == parts[i] && x.gameObject.activeSelf)
                    ?? t.children.FirstOrDefault(x => x.gameObject.name == parts[i]);
                t = c ?? MakeChild(t, parts[i]);
            }
            return t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        /// <summary>
        /// Where Unity's Transform.Find gives null, each missing name along the path is made here
        /// as a child. An empty part is skipped, and ".." steps up to the parent.
        /// </summary>
        internal static Transform FindChildOrMake(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.parent; continue; }
                Transform c = t.children.FirstOrDefault(x => x.gameObject.name == part);
                t = c ?? MakeChild(t, part);
            }
            return t;
        }

        static Transform MakeChild(Transform parent, string name)
        {
            GameObject g = new GameObject(name, (SceneData)null);
            g.transform.parentField = parent;
            parent.children.Add(g.transform);
            return g.transform;
        }

        internal static bool IsEngineComponent(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly && t.Namespace != null
                && t.Namespace.StartsWith("UnityEngine") && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(Transform) && t != typeof(RectTransform);
        }

        /// <summary>
        /// Adding the abstract Renderer or Collider gives a MeshRenderer or BoxCollider here, and
        /// any other type throws. Unity instead refuses an abstract component with a logged error
        /// and adds nothing.
        /// </summary>
        internal static Type Concrete(Type t)
        {
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            throw new ArgumentException("Cannot add abstract component " + t.Name);
        }

        // ---------- life cycle ----------
        static void WakeObject(GameObject g)
        {
            if (!g.activeInHierarchy || !InWorld(g)) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Wake(m);
            foreach (AudioSource a in g.components.OfType<AudioSource>()) a.Switched(true);
        }

        static void Wake(MonoBehaviour m)
        {
            if (m.destroyed || !m.gameObject.activeInHierarchy) return;
            if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
            if (m.enabled && !m.enabledCalled && !m.destroyed && m.gameObject.activeInHierarchy) { m.enabledCalled = true; Call(m, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour m)
        {
            coroutines.RemoveAll(c => c.owner == m);
            if (m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (building > 0 || !InWorld(g)) return;
            foreach (GameObject d in Subtree(g).ToList())
            {
                if (d.activeInHierarchy != nowActive) continue;
                foreach (MonoBehaviour m in d.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) Wake(m); else Sleep(m);
                }
                foreach (AudioSource a in d.components.OfType<AudioSource>()) a.Switched(nowActive);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null || building > 0 || !InWorld(c.gameObject)) return;
            Wire(m);
            Wake(m);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || !InWorld(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b is AudioSource) ((AudioSource)b).Switched(b.enabled);
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || !m.awoken) return;
            if (m.enabled && !m.enabledCalled) { m.enabledCalled = true; Call(m, "OnEnable"); }
            else if (!m.enabled && m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
        }

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            string key = t.FullName + "." + name + "/" + args;
            MethodInfo mi;
            lock (methods)
            {
                if (methods.TryGetValue(key, out mi)) return mi;
                for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                {
                    mi = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(q => q.Name == name && q.GetParameters().Length == args);
                    if (mi != null) break;
                }
                methods[key] = mi;
            }
            return mi;
        }

        /// <summary>Calls a message by name, private ones too; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour m, string name, params object[] args)
        {
            MethodInfo mi = FindMethod(m.GetType(), name, args.Length);
            if (mi == null) return null;
            try { return mi.Invoke(m, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        public static void SendToObject(GameObject g, string method, object arg)
        {
            if (g == null) return;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                if (!m.destroyed && m.awoken)
                {
                    if (arg == null) Call(m, method); else Call(m, method, arg);
                }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(m => !m.destroyed && m.enabled).ToList();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour m in LiveBehaviours())
            {
                if (m.started || !m.awoken || !m.isActiveAndEnabled || m.destroyed) continue;
                m.started = true;
                IEnumerator e = Call(m, "Start") as IEnumerator;
                if (e != null) StartCoroutine(m, e, "Start");
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour m in LiveBehaviours())
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Call(m, name);
        }

        // ---------- the frame ----------
        public static void Frame(float realDelta)
        {
            MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            FrameCount++;
            Time.BeginFrame(realDelta);
            Input.BeginFrame();
            RunStarts();
            fixedAcc += Time.deltaTime;
            while (fixedAcc >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics.Step(contacts);
                Resume(c => c.waitFor is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }
            CallAll("Update");
            Resume(Ready);
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at) continue;
                if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, 0.0001f); else invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
            CallAll("LateUpdate");
            SceneManagement.SceneManager.Advance();
            // Here every active object with an enabled renderer gets OnWillRenderObject once per
            // frame, whether or not any camera sees it. Unity sends it only to objects a camera is
            // about to render, once for each such camera.
            foreach (GameObject g in AllObjects())
                if (g.activeInHierarchy && g.components.OfType<Renderer>().Any(r => r.enabled && !r.destroyed)) SendToObject(g, "OnWillRenderObject", null);
            Resume(c => c.waitFor is WaitForEndOfFrame);
            Input.EndFrame();
            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
        }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            if (routine == null) { c.done = true; return c; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.resumeAt = FrameCount;
            if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForSecondsRealtime) c.resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).seconds;
            else if (y is IEnumerator && !(y is CustomYieldInstruction))
            {
                y = StartCoroutine(c.owner, (IEnumerator)y, null);
            }
            c.waitFor = y;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waitFor;
            if (y == null) return c.resumeAt < FrameCount;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt;
            if (y is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= c.resumeAt;
            if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return false;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return c.resumeAt < FrameCount;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (ready(c)) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) Finish(c);
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = m, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour m, string method) { invokes.RemoveAll(i => i.owner == m && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour m, string method) { return invokes.Any(i => i.owner == m && i.method == method); }

        // ---------- destruction ----------
        internal static void Destroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                List<GameObject> tree = Subtree(g).ToList();
                bool world = InWorld(g);
                foreach (GameObject d in tree)
                    foreach (Component c in d.components.ToList()) EndComponent(c, world);
                foreach (GameObject d in tree) d.destroyed = true;
                if (g.transform.parentField != null) g.transform.parentField.children.Remove(g.transform);
                else if (g.scene != null) g.scene.roots.Remove(g);
                return;
            }
            Component comp = o as Component;
            if (comp != null && !(comp is Transform))
            {
                EndComponent(comp, InWorld(comp.gameObject));
                comp.gameObject.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        static void EndComponent(Component c, bool world)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null && world && !m.destroyed)
            {
                Sleep(m);
                if (m.awoken) Call(m, "OnDestroy");
                invokes.RemoveAll(i => i.owner == m);
            }
            c.destroyed = true;
        }

        // ---------- cloning and inspector fields ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material) return new Material((Material)original) { name = original.name + "(Clone)" };
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Build(building > 0 ? buildTarget : Active, () =>
            {
                GameObject c = CopyTree(src, map);
                c.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null)
                {
                    Reparent(c, parent.gameObject);
                    if (worldStays) { c.transform.position = src.transform.position; c.transform.rotation = src.transform.rotation; }
                }
                if (pos.HasValue) c.transform.position = pos.Value;
                if (rot.HasValue) c.transform.rotation = rot.Value;
                return c;
            });
            if (building == 0 && InWorld(copy)) WireAndWake(Subtree(copy).ToList());
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag; g.layer = src.layer; g.activeSelfField = src.activeSelf;
            RectTransform s = (RectTransform)src.transform, d = (RectTransform)g.transform;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            d.sizeDelta = s.sizeDelta; d.anchorMin = s.anchorMin; d.anchorMax = s.anchorMax; d.pivot = s.pivot;
            map[src] = g; map[s] = d;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = g.AddSilently(c.GetType());
            foreach (Transform child in s.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                if (cc.scene != null) cc.scene.roots.Remove(cc);
                cc.scene = null;
                cc.transform.parentField = d;
                d.children.Add(cc.transform);
            }
            return g;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> Fields(Type t, Type stop)
        {
            for (Type x = t; x != null && x != stop && x != typeof(Component); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineComponent(src.GetType());
            foreach (FieldInfo f in Fields(src.GetType(), typeof(MonoBehaviour)))
            {
                if (f.IsStatic || f.DeclaringType == typeof(MonoBehaviour) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!(engine || f.DeclaringType == typeof(Behaviour) || Serialized(f))) continue;
                f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            UnityEventBase ev = v as UnityEventBase;
            if (ev != null) return ev.CloneEvent(x => (Object)Remap(x, map));
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            IList l = v as IList;
            if (l != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        /// <summary>
        /// Fills the inspector fields that no scene file filled: an engine object with the scene
        /// object named like the field (made on first use), a script with the scene's instance; empty
        /// strings, arrays and lists as Unity's serializer leaves them.
        /// </summary>
        internal static void Wire(MonoBehaviour m)
        {
            if (m.GetType().Assembly == typeof(GameObject).Assembly) return;
            foreach (FieldInfo f in Fields(m.GetType(), typeof(MonoBehaviour)))
            {
                if (!Serialized(f)) continue;
                object v = f.GetValue(m);
                Type t = f.FieldType;
                if (t == typeof(string)) { if (v == null) f.SetValue(m, ""); continue; }
                if (t.IsArray) { if (v == null) f.SetValue(m, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(m, Activator.CreateInstance(t)); continue; }
                if (!typeof(Object).IsAssignableFrom(t) || (v as Object) != null) continue;
                // An empty engine-object field takes an object named like the field, where Unity
                // would leave an unassigned reference null. The search looks first under the
                // script's own root, then among all live objects, and otherwise makes the object
                // in the active scene. A component-typed field receives that object's GetComponent
                // result.
                if (t == typeof(GameObject) || IsEngineComponent(t) || t == typeof(Transform) || t == typeof(RectTransform))
                {
                    GameObject g = Subtree(m.transform.root.gameObject).FirstOrDefault(x => x.name == f.Name && !x.destroyed)
                        ?? AllObjects().FirstOrDefault(x => x.name == f.Name) ?? new GameObject(f.Name, Active);
                    f.SetValue(m, t == typeof(GameObject) ? (object)g : t == typeof(Transform) || t == typeof(RectTransform) ? (object)g.transform : g.GetComponent(t));
                }
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    Object found = FindObjects(t, true).FirstOrDefault();
                    if (found != null) f.SetValue(m, found);
                }
            }
        }
    }
}
