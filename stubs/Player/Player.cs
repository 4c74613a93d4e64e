// The player: does Unity's part for the game's scripts. It opens the first scene, runs frames paced
// to the wall clock and carries out the typed commands that stand in for the touch screen, the
// sensors and the camera (see README). The scenes and prefabs are in SceneTable.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using Object = UnityEngine.Object;

public class Player
{
    public const string FirstScene = "StartVideo";
    public const float FrameTime = 1f / 30;
    readonly TextWriter output;
    readonly Stopwatch clock = Stopwatch.StartNew();
    double nextFrameAt;
    /// <summary>Game time runs this many times faster than the wall clock.</summary>
    public float Speed = 1;
    /// <summary>Where send and drop lines go, when the game server stand-in runs beside the player.</summary>
    public Action<string> ServerCommand;

    public Player(TextWriter output, string dataDir)
    {
        this.output = output;
        EngineRuntime.Log = output;
        EngineRuntime.PersistentDataPath = Path.GetFullPath(dataDir);
        EngineRuntime.SceneBuilder = SceneTable.Build;
        EngineRuntime.PrefabBuilder = SceneTable.Prefab;
        EngineRuntime.Reset();
    }

    public bool Quit { get { return EngineRuntime.QuitRequested; } }

    /// <summary>Opens the first scene.</summary>
    public void Start()
    {
        EngineRuntime.LoadScene(FirstScene);
        Frame();
        Frame();
    }

    /// <summary>One frame, paced to the wall clock at 30 a second times the speed.</summary>
    public void Frame()
    {
        double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
        if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
        nextFrameAt = Math.Max(nextFrameAt, clock.Elapsed.TotalSeconds - 0.5) + FrameTime / Speed;
        EngineRuntime.Frame(FrameTime);
        if (EngineRuntime.QuitRequested && !quitSent)
        {
            quitSent = true;
            foreach (GameObject g in EngineRuntime.AllObjects()) EngineRuntime.SendToObject(g, "OnApplicationQuit", null);
        }
    }
    bool quitSent;

    void Say(string s) { lock (EngineRuntime.LogLock) { output.WriteLine(s); output.Flush(); } }

    /// <summary>Runs frames until the queued touches and keys are used, then one more.</summary>
    void Settle() { while (Input.Busy) Frame(); Frame(); }

    static string[] Args(string line, int n)
    {
        string[] p = line.Split(new[] { ' ' }, n + 1, StringSplitOptions.RemoveEmptyEntries);
        return p;
    }

    /// <summary>Carries out one typed command; returns when it is done.</summary>
    public void Execute(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) return;
        Say("> " + line);
        string[] a = Args(line, 1);
        string cmd = a[0], rest = a.Length > 1 ? a[1] : "";
        try
        {
            switch (cmd)
            {
                case "scene": EngineRuntime.LoadScene(rest); Frame(); Frame(); break;
                case "click": Pointer(rest, true, true, true); break;
                case "down": Pointer(rest, true, false, false); break;
                case "exit":
                    {
                        GameObject g = Find(rest);
                        if (g != null) EventSystem.Execute<IPointerExitHandler>(g, (h, d) => h.OnPointerExit(d));
                        Frame();
                        break;
                    }
                case "type":
                    {
                        string[] p = Args(rest, 1);
                        GameObject g = Find(p[0]);
                        if (g == null) break;
                        string why = EventSystem.Unreachable(g);
                        if (why != null) { Say("refused: " + p[0] + " is " + why); break; }
                        // The whole text is set in one step and onEndEdit follows at once; in
                        // Unity typing changes the text one character at a time and raises
                        // onValueChanged for each.
                        g.GetComponent<InputField>().Type(p.Length > 1 ? p[1] : "");
                        Frame();
                        break;
                    }
                case "tap": Tap(rest); break;
                case "drag":
                    {
                        string[] p = Args(rest, 3);
                        Drag(p[0], F(p[1]), F(p[2]));
                        break;
                    }
                case "touch": { string[] p = Args(rest, 2); Fingers(new Vector2(F(p[0]), F(p[1])), 6, 1); break; }
                case "touch2": { string[] p = Args(rest, 2); Fingers(new Vector2(F(p[0]), F(p[1])), 6, 2); break; }
                case "swipe": { string[] p = Args(rest, 2); Fingers(new Vector2(F(p[0]), F(p[1])), 3, 1); break; }
                case "pinch": Pinch(F(rest)); break;
                case "key":
                    {
                        KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                        Input.QueueFrames(() => Input.PressKey(k));
                        Settle();
                        break;
                    }
                case "tilt": Input.acceleration = V(rest); Frame(); break;
                case "gyro": Input.SetGyro(V(rest)); Frame(); break;
                case "scan": QRCodeDecodeController.Show(rest); Frame(); break;
                case "track": Track(rest, TrackableBehaviour.Status.TRACKED); break;
                case "lose": Track(rest, TrackableBehaviour.Status.NO_POSE); break;
                case "wait": Wait(F(rest)); break;
                case "speed": Speed = Math.Max(0.01f, F(rest)); break;
                case "set": Set(rest); Frame(); break;
                case "show": Show(rest); break;
                case "prefs":
                    foreach (var p in PlayerPrefs.All()) Say("  " + p.Key + " = " + p.Value);
                    break;
                case "quit": Application.Quit(); Frame(); break;
                case "send":
                case "drop":
                    if (ServerCommand == null) Say("no game server runs beside the player");
                    else { ServerCommand(line); System.Threading.Thread.Sleep(100); Frame(); }
                    break;
                default: Say("unknown command: " + cmd); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Say("bad command: " + line + " (" + e.Message + ")");
        }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static Vector3 V(string s)
    {
        float[] f = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(F).ToArray();
        return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
    }

    public void Wait(float seconds)
    {
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end - 1e-4f && !Quit) Frame();
    }

    static string PathOf(GameObject g)
    {
        var names = new List<string>();
        for (Transform t = g.transform; t != null; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names.ToArray());
    }

    /// <summary>A full path from a root, or any tail of one that names a single object; active ones first.</summary>
    public GameObject Find(string path)
    {
        var paths = EngineRuntime.AllObjects().ToDictionary(g => g, PathOf);
        List<GameObject> hits = paths.Keys.Where(g => paths[g] == path || paths[g].EndsWith("/" + path)).ToList();
        if (hits.Count > 1 && hits.Count(g => paths[g] == path) == 1) hits = hits.Where(g => paths[g] == path).ToList();
        if (hits.Count > 1 && hits.Count(g => g.activeInHierarchy) == 1) hits = hits.Where(g => g.activeInHierarchy).ToList();
        if (hits.Count == 1) return hits[0];
        Say(hits.Count == 0 ? "no such object: " + path : path + " names " + hits.Count + " objects: " + string.Join(", ", hits.Take(5).Select(g => paths[g]).ToArray()));
        return null;
    }

    void Pointer(string path, bool down, bool up, bool click)
    {
        GameObject g = Find(path);
        if (g == null) return;
        // Only activity, zero scale and CanvasGroups are checked, so unlike a Unity raycast, an
        // object whose graphic has raycastTarget off or that is covered by another object still
        // gets the events.
        string why = EventSystem.Unreachable(g);
        if (why != null) { Say("refused: " + path + " is " + why); return; }
        // Each event gets a fresh PointerEventData built inside EventSystem.Execute and is sent
        // whether or not an earlier one found a handler; Unity's input module keeps one
        // PointerEventData per pointer from press to release.
        if (down) EventSystem.Execute<IPointerDownHandler>(g, (h, d) => h.OnPointerDown(d));
        if (up) EventSystem.Execute<IPointerUpHandler>(g, (h, d) => h.OnPointerUp(d));
        if (click) EventSystem.Execute<IPointerClickHandler>(g, (h, d) => h.OnPointerClick(d));
        Frame();
    }

    static Vector3 ScreenPos(GameObject g)
    {
        Camera c = Object.FindObjectsOfType<Camera>().FirstOrDefault(x => x.enabled && x.CompareTag("MainCamera"));
        if (c == null) return new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Vector3 s = c.WorldToScreenPoint(g.transform.position);
        return new Vector3(s.x, s.y, 0);
    }

    /// <summary>A screen tap that hits the object: the mouse and a finger go down and up on it, and a ray finds it.</summary>
    void Tap(string path)
    {
        GameObject g = Find(path);
        if (g == null) return;
        if (!g.activeInHierarchy) { Say("refused: " + path + " is inactive"); return; }
        Vector3 p = ScreenPos(g);
        Input.QueueFrames(
            () =>
            {
                Physics.tapTarget = g;
                Input.SetMouse(p, true);
                Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
                EngineRuntime.SendToObject(g, "OnMouseDown", null);
            },
            () =>
            {
                Input.SetMouse(p, false);
                Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended, tapCount = 1 });
                EngineRuntime.SendToObject(g, "OnMouseUp", null);
                EngineRuntime.SendToObject(g, "OnMouseUpAsButton", null);
            },
            () => { Physics.tapTarget = null; });
        Settle();
    }

    /// <summary>Presses on the object and moves the mouse and a finger by (dx, dy) pixels over five frames.</summary>
    void Drag(string path, float dx, float dy)
    {
        GameObject g = Find(path);
        if (g == null) return;
        if (!g.activeInHierarchy) { Say("refused: " + path + " is inactive"); return; }
        Vector3 start = ScreenPos(g);
        const int steps = 5;
        var frames = new List<Action>();
        frames.Add(() =>
        {
            Physics.tapTarget = g;
            Input.SetMouse(start, true);
            Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
            EngineRuntime.SendToObject(g, "OnMouseDown", null);
        });
        for (int i = 1; i <= steps; i++)
        {
            int k = i;
            frames.Add(() =>
            {
                Vector3 p = start + new Vector3(dx, dy, 0) * k / steps;
                Input.SetMouse(p, true);
                Input.SetTouches(new Touch { fingerId = 0, position = p, deltaPosition = new Vector2(dx, dy) / steps, phase = TouchPhase.Moved });
                EngineRuntime.SendToObject(g, "OnMouseDrag", null);
            });
        }
        frames.Add(() =>
        {
            Vector3 p = start + new Vector3(dx, dy, 0);
            Input.SetMouse(p, false);
            Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended });
            EngineRuntime.SendToObject(g, "OnMouseUp", null);
        });
        frames.Add(() => { Physics.tapTarget = null; });
        Input.QueueFrames(frames.ToArray());
        Settle();
    }

    /// <summary>
    /// Fingers from the screen's centre (two are 200 pixels apart) move together by delta in total
    /// over the given frames, then lift.
    /// </summary>
    void Fingers(Vector2 delta, int steps, int count)
    {
        Vector2 c = new Vector2(Screen.width / 2 - 100 * (count - 1), Screen.height / 2);
        FingerFrames(steps, i => Enumerable.Range(0, count)
            .Select(n => new KeyValuePair<Vector2, Vector2>(c + new Vector2(200 * n, 0) + delta * i / steps, delta / steps)).ToArray());
    }

    /// <summary>Two fingers move apart by d pixels in all (together when d is negative).</summary>
    void Pinch(float d)
    {
        Vector2 c = new Vector2(Screen.width / 2, Screen.height / 2);
        const int steps = 5;
        FingerFrames(steps, i =>
        {
            Vector2 off = new Vector2(100 + d / 2 * i / steps, 0), step = new Vector2(d / 2 / steps, 0);
            return new[] { new KeyValuePair<Vector2, Vector2>(c - off, -step), new KeyValuePair<Vector2, Vector2>(c + off, step) };
        });
    }

    void FingerFrames(int steps, Func<int, KeyValuePair<Vector2, Vector2>[]> at)
    {
        var frames = new List<Action>();
        for (int i = 0; i <= steps + 1; i++)
        {
            int k = Math.Min(i, steps);
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps + 1 ? TouchPhase.Ended : TouchPhase.Moved;
            frames.Add(() =>
            {
                var f = at(k);
                Input.SetTouches(f.Select((p, n) => new Touch
                {
                    fingerId = n, position = p.Key, phase = phase,
                    deltaPosition = phase == TouchPhase.Moved ? p.Value : Vector2.zero, deltaTime = FrameTime
                }).ToArray());
                Input.SetMouse(f[0].Key, phase != TouchPhase.Ended);
            });
        }
        Input.QueueFrames(frames.ToArray());
        Settle();
    }

    void Track(string path, TrackableBehaviour.Status status)
    {
        GameObject g = Find(path);
        if (g == null) return;
        TrackableBehaviour t = g.GetComponent<TrackableBehaviour>();
        if (t == null) { Say(path + " is no trackable"); return; }
        t.OnTrackerUpdate(status);
        Frame();
    }

    /// <summary>set PATH Component.field VALUE: what the inspector would set.</summary>
    void Set(string rest)
    {
        string[] p = Args(rest, 2);
        GameObject g = Find(p[0]);
        if (g == null) return;
        string[] cf = p[1].Split('.');
        Component c = g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == cf[0]);
        if (c == null) { Say(p[0] + " has no " + cf[0]); return; }
        string value = p.Length > 2 ? p[2] : "";
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo f = null;
        // Unlike the Unity inspector, which edits only serialized fields, this finds any instance
        // field, public or not, declared on the component's type or a base type; failing that it
        // takes a property and runs its setter.
        for (Type t = c.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(cf[1], all | BindingFlags.DeclaredOnly);
        PropertyInfo pi = f == null ? c.GetType().GetProperty(cf[1], all) : null;
        Type type = f != null ? f.FieldType : pi != null ? pi.PropertyType : null;
        if (type == null) { Say(cf[0] + " has no field " + cf[1]); return; }
        object v = type.IsEnum ? Enum.Parse(type, value, true) : type == typeof(Vector3) ? (object)V(value)
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        if (f != null) f.SetValue(c, v); else pi.SetValue(c, v, null);
    }

    /// <summary>The screen: active objects with their texts, scale, fades, fills, sprites, sounds, particles and animations; one named object also with its position and rotation.</summary>
    public void Show(string path)
    {
        var sb = new StringBuilder();
        IEnumerable<GameObject> roots;
        if (path != "")
        {
            GameObject g = Find(path);
            if (g == null) return;
            roots = new[] { g };
            sb.AppendLine("position " + g.transform.position + " rotation " + g.transform.eulerAngles);
        }
        else
        {
            sb.AppendLine("scene " + EngineRuntime.ActiveSceneName);
            roots = EngineRuntime.AllObjects().Where(x => x.transform.parent == null);
        }
        foreach (GameObject r in roots) ShowTree(sb, r, 1);
        Say(sb.ToString().TrimEnd());
    }

    static void ShowTree(StringBuilder sb, GameObject g, int depth)
    {
        if (!g.activeInHierarchy || (g.hideFlags & HideFlags.HideInHierarchy) != 0) return;
        sb.Append(' ', depth * 2).Append(g.name);
        foreach (string d in Details(g)) sb.Append(" [").Append(d).Append(']');
        sb.AppendLine();
        foreach (Transform c in g.transform) ShowTree(sb, c.gameObject, depth + 1);
    }

    static IEnumerable<string> Details(GameObject g)
    {
        Vector3 s = g.transform.localScale;
        if (s != Vector3.one) yield return "scale " + (Math.Abs(s.x - s.y) < 1e-3f && Math.Abs(s.y - s.z) < 1e-3f ? s.x.ToString("0.##", CultureInfo.InvariantCulture) : s.ToString());
        foreach (Component c in g.GetComponents<Component>())
        {
            Text t = c as Text;
            if (t != null && t.text != "") yield return "text \"" + t.text + "\"";
            InputField f = c as InputField;
            if (f != null) yield return "input \"" + f.text + "\"";
            CanvasGroup cg = c as CanvasGroup;
            if (cg != null && (cg.alpha < 0.999f || !cg.blocksRaycasts)) yield return "alpha " + cg.alpha.ToString("0.##", CultureInfo.InvariantCulture) + (cg.blocksRaycasts ? "" : " no-raycast");
            Image i = c as Image;
            if (i != null)
            {
                if (i.sprite != null) yield return "sprite " + i.sprite.name;
                if (i.type == Image.Type.Filled || i.fillAmount < 1) yield return "fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
            }
            RawImage ri = c as RawImage;
            if (ri != null && ri.texture != null) yield return "picture " + ri.texture.width + "x" + ri.texture.height;
            Button b = c as Button;
            if (b != null && !b.interactable) yield return "disabled";
            Toggle tg = c as Toggle;
            if (tg != null) yield return tg.isOn ? "on" : "off";
            AudioSource a = c as AudioSource;
            if (a != null && a.isPlaying) yield return "playing " + (a.clip == null ? "sound" : a.clip.name);
            ParticleSystem p = c as ParticleSystem;
            if (p != null && p.isPlaying) yield return "particles playing";
            Animator an = c as Animator;
            if (an != null && an.State != null) yield return "animator " + an.State;
            Renderer r = c as Renderer;
            if (r != null && !r.enabled) yield return "hidden";
            Behaviour be = c as Behaviour;
            if (be is MonoBehaviour && !be.enabled && c.GetType().Assembly != typeof(GameObject).Assembly) yield return c.GetType().Name + " off";
        }
    }
}
