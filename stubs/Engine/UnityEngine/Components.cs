// Stand-in for Unity's engine components and assets (UnityEngine): Camera (real projection maths,
// no pixels), renderers and materials, textures (no screen pixels, but real JPEG/PNG through
// System.Drawing), sprites, audio (sources, clips, a microphone that records silence), Animator,
// ParticleSystem, colliders, TextAsset, WWW and WWWForm, GL, RenderTexture, Canvas and CanvasGroup.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity engine components and assets on a Camera that does real projection maths but
    /// renders nothing, textures held as in-memory pixels and encoded through System.Drawing, and
    /// audio, particles and animators that only keep flags and start times, with no sound or
    /// particles. WWW reads local files or HTTP. Where a member below does less than Unity's, its
    /// comment says so.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera; one is made when the scene has none.</summary>
        public static Camera main
        {
            get
            {
                Camera c = Object.FindObjectsOfType<Camera>().FirstOrDefault(x => x.enabled && x.CompareTag("MainCamera"));
                if (c != null) return c;
                // Unity returns null when no enabled camera is tagged MainCamera; this stub
                // instead creates a GameObject named Main Camera with a Camera on it, so the
                // getter never gives null.
                GameObject g = new GameObject("Main Camera");
                g.tag = "MainCamera";
                return g.AddComponent<Camera>();
            }
        }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = l.z * TanHalf; hx = hy * aspect; }
            if (Math.Abs(hy) < 1e-9f) hy = hx = 1e-9f;
            return new Vector3((l.x / hx + 1) / 2 * pixelWidth, (l.y / hy + 1) / 2 * pixelHeight, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float nx = s.x / pixelWidth * 2 - 1, ny = s.y / pixelHeight * 2 - 1;
            float hy = orthographic ? orthographicSize : s.z * TanHalf, hx = hy * aspect;
            return transform.position + transform.rotation * new Vector3(nx * hx, ny * hy, s.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
        /// <summary>OpenGL convention, as Unity keeps it.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    m[0, 0] = 1 / (orthographicSize * aspect); m[1, 1] = 1 / orthographicSize; m[2, 2] = -2 / (f - n); m[2, 3] = -(f + n) / (f - n); m[3, 3] = 1;
                }
                else
                {
                    float c = 1 / TanHalf;
                    m[0, 0] = c / aspect; m[1, 1] = c; m[2, 2] = -(f + n) / (f - n); m[2, 3] = -2 * f * n / (f - n); m[3, 2] = -1;
                }
                return m;
            }
        }
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity; flip[2, 2] = -1;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }
        /// <summary>
        /// Does nothing in this stub, while Unity renders the camera's view at once.
        /// </summary>
        public void Render() { }
    }

    public static class GL
    {
        /// <summary>
        /// Gives the matrix back unchanged in this stub, while Unity adjusts it to the graphics
        /// API's conventions.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Makes a shader for any name in this stub, while Unity gives null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material m) { color = m.color; mainTexture = m.mainTexture; shader = m.shader; name = m.name; foreach (var p in m.props) props[p.Key] = p.Value; }
        public Material() { }
        public void SetMatrix(string n, Matrix4x4 v) { props[n] = v; }
        public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; else props[n] = t; }
        public Texture GetTexture(string n) { object v; return n == "_MainTex" ? mainTexture : props.TryGetValue(n, out v) ? v as Texture : null; }
        public void SetColor(string n, Color c) { if (n == "_Color") color = c; else props[n] = c; }
        public Color GetColor(string n) { object v; return n == "_Color" ? color : props.TryGetValue(n, out v) ? (Color)v : Color.white; }
        public void SetFloat(string n, float f) { props[n] = f; }
        public float GetFloat(string n) { object v; return props.TryGetValue(n, out v) ? (float)v : 0; }
        /// <summary>
        /// Always true in this stub, while Unity answers true only for properties the material's
        /// shader has.
        /// </summary>
        public bool HasProperty(string n) { return true; }
    }

    public class Renderer : Component
    {
        bool enabledField = true;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        Material[] mats;
        public Material sharedMaterial { get { return Mats[0]; } set { Mats[0] = value; } }
        /// <summary>
        /// Unity gives each renderer its own copy of the material on first access; this stub gives
        /// the same shared material that sharedMaterial gives, so edits reach every renderer using
        /// it.
        /// </summary>
        public Material material { get { return Mats[0]; } set { Mats[0] = value; } }
        public Material[] materials { get { return Mats; } set { mats = value; } }
        public Material[] sharedMaterials { get { return Mats; } set { mats = value; } }
        Material[] Mats { get { if (mats == null || mats.Length == 0) mats = new[] { new Material { name = "Default-Material" } }; return mats; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public bool isVisible { get { return enabledField && gameObject.activeInHierarchy; } }
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Collider : Component
    {
        bool enabledField = true;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        public bool isTrigger;
        internal virtual Vector3 Center { get { return transform.position; } }
        internal virtual float Radius { get { Vector3 s = transform.lossyScale; return 0.5f * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override float Radius { get { Vector3 s = Vector3.Scale(size, transform.lossyScale); return 0.5f * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }
    public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; }
    public class MeshCollider : Collider { }
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1;
        public void AddForce(Vector3 f) { velocity += f / mass; }
    }

    public class Light : Behaviour { public float intensity = 1; public Color color = Color.white; }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        public string text { get { string s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public byte[] bytes { get { return data; } }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
        public bool Create() { return true; }
    }

    /// <summary>Pixels in memory; the screen has none, so ReadPixels gives blank ones. JPEG and PNG are real.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = Enumerable.Repeat(new Color32(205, 205, 205, 255), Math.Max(0, width * height)).ToArray();
        }
        public TextureFormat format { get; private set; }
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < width && py < height) pixels[py * width + px] = new Color32(0, 0, 0, 255);
                }
        }
        public void Apply() { }
        public void Compress(bool highQuality) { }
        public void Apply(bool updateMipmaps) { }
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
        public void SetPixels(Color[] c) { pixels = c.Select(p => (Color32)p).ToArray(); }
        public Color32[] GetPixels32() { return pixels.ToArray(); }
        public void SetPixels32(Color32[] c) { pixels = c.ToArray(); }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; return true; }

        Bitmap ToBitmap()
        {
            Bitmap b = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    b.SetPixel(x, y, System.Drawing.Color.FromArgb(c.a, c.r, c.g, c.b));
                }
            return b;
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (Bitmap b = ToBitmap())
            using (MemoryStream ms = new MemoryStream())
            {
                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters ps = new EncoderParameters(1);
                ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                b.Save(ms, codec, ps);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToPNG()
        {
            using (Bitmap b = ToBitmap())
            using (MemoryStream ms = new MemoryStream()) { b.Save(ms, ImageFormat.Png); return ms.ToArray(); }
        }
        /// <summary>Decodes a JPEG or PNG and takes its size, as Unity does.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                using (Bitmap b = new Bitmap(ms))
                {
                    width = b.Width; height = b.Height;
                    pixels = new Color32[width * height];
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            System.Drawing.Color c = b.GetPixel(x, y);
                            pixels[(height - 1 - y) * width + x] = new Color32(c.R, c.G, c.B, c.A);
                        }
                }
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        float startedAt;
        /// <summary>
        /// A playing source counts as playing for at least one second even when its clip is
        /// shorter, unlike Unity, which uses the clip's own length. Pitch is ignored.
        /// </summary>
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < Math.Max(clip.length, 1f)); } }
        /// <summary>
        /// Setting time is ignored in this stub, while Unity moves the playback position.
        /// </summary>
        public float time { get { return Time.time - startedAt; } set { } }
        public void Play() { if (!enabled || !gameObject.activeInHierarchy) return; playing = true; startedAt = Time.time; }
        /// <summary>
        /// The delay is ignored: this stub starts playing at once.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        /// <summary>
        /// This stub sets clip when the source has none and marks the source playing, with
        /// volumeScale ignored; Unity's PlayOneShot leaves the clip property unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (!enabled || !gameObject.activeInHierarchy) return; clip = clip ?? c; playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        /// <summary>As Unity: woken or enabled again, a source with playOnAwake plays; disabled, it stops.</summary>
        internal void Switched(bool on) { if (!on) Stop(); else if (playOnAwake && clip != null) Play(); }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
    }

    public class AudioListener : Behaviour { public static float volume = 1; }

    /// <summary>One stand-in device that records silence.</summary>
    public static class Microphone
    {
        public const string DeviceName = "Stand-in microphone";
        static AudioClip recording;
        static float startedAt;
        public static bool Present = true;
        public static string[] devices { get { return Present ? new[] { DeviceName } : new string[0]; } }
        public static AudioClip Start(string device, bool loop, int lengthSec, int frequency)
        {
            if (!Present) { Debug.LogError("Starting microphone failed: no device"); return null; }
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            startedAt = Time.realtimeSinceStartup;
            return recording;
        }
        public static bool IsRecording(string device) { return recording != null; }
        public static void End(string device) { recording = null; }
        /// <summary>
        /// The device name is ignored and the position stops at the clip's end, while Unity wraps
        /// it round on a looping recording.
        /// </summary>
        public static int GetPosition(string device)
        {
            if (recording == null) return 0;
            return Math.Min(recording.samples, (int)((Time.realtimeSinceStartup - startedAt) * recording.frequency));
        }
        public static void GetDeviceCaps(string device, out int minFreq, out int maxFreq) { minFreq = 8000; maxFreq = 48000; }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>The state last played or crossfaded to, for the player's show command.</summary>
        public string State { get; private set; }
        public void Play(string state) { State = state; }
        public void Play(string state, int layer) { State = state; }
        public void Play(string state, int layer, float t) { State = state; }
        public void CrossFade(string state, float t) { State = state; }
        public void CrossFade(string state, float t, int layer) { State = state; }
        /// <summary>
        /// Besides storing the trigger, this stub records the trigger's name as State, as if a
        /// state of that name were played.
        /// </summary>
        public void SetTrigger(string n) { parameters[n] = true; State = n; }
        public void ResetTrigger(string n) { parameters.Remove(n); }
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && (bool)v; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) { object v; return parameters.TryGetValue(n, out v) ? (int)v : 0; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public float GetFloat(string n) { object v; return parameters.TryGetValue(n, out v) ? (float)v : 0; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string n) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem ps;
            public bool loop { get { return ps.loopField; } set { ps.loopField = value; } }
            public float duration { get { return ps.durationField; } set { ps.durationField = value; } }
            /// <summary>
            /// This property lives in the struct, and main returns a new struct on each read, so a
            /// value set here is lost, unlike Unity, where it reaches the particle system.
            /// </summary>
            public float startDelay { get; set; }
        }
        bool loopField, playing;
        float durationField = 1, startedAt;
        public MainModule main { get { return new MainModule { ps = this }; } }
        public bool loop { get { return loopField; } set { loopField = value; } }
        public float duration { get { return durationField; } }
        /// <summary>How often Play was called, for the player's show command.</summary>
        public int PlayCount { get; private set; }
        public bool isPlaying { get { return playing && (loopField || Time.time - startedAt < durationField); } }
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true; startedAt = Time.time; PlayCount++;
            if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) { c.playing = true; c.startedAt = Time.time; c.PlayCount++; }
        }
        public void Stop() { playing = false; }
        /// <summary>
        /// The withChildren argument is ignored: only this system stops, unlike Unity.
        /// </summary>
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { }
        /// <summary>
        /// Emits nothing; this stub starts this system playing instead, without its children, and
        /// counts it in PlayCount.
        /// </summary>
        public void Emit(int count) { Play(false); }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float planeDistance = 100;
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true, interactable = true, ignoreParentGroups;
    }

    public class CanvasRenderer : Component { }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)).ToArray())); }
        }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    /// <summary>
    /// Reads jar:file://&lt;dataPath&gt;!/assets/... from dataPath's assets folder, as Unity does inside an
    /// APK, and file:// from disk, at once; http(s) through System.Net on a worker thread.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] result = new byte[0];
        public string url { get; private set; }
        public string error { get; private set; }
        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            // Local files are read at once in the constructor, so isDone is already true on
            // return; only http(s) runs on the thread pool.
            if (url.StartsWith("jar:file://") || url.StartsWith("file://")) Fetch(postData);
            else ThreadPool.QueueUserWorkItem(_ => Fetch(postData));
        }
        void Fetch(byte[] post)
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    string path = url.Substring("jar:file://".Length).Replace("!/assets", Path.DirectorySeparatorChar + "assets");
                    if (!File.Exists(path)) throw new FileNotFoundException("Could not find file " + path);
                    result = File.ReadAllBytes(path);
                }
                else if (url.StartsWith("file://")) result = File.ReadAllBytes(url.Substring(7));
                else
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                    req.Timeout = 10000;
                    if (post != null)
                    {
                        req.Method = "POST";
                        req.ContentType = "application/x-www-form-urlencoded";
                        using (Stream s = req.GetRequestStream()) s.Write(post, 0, post.Length);
                    }
                    using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        resp.GetResponseStream().CopyTo(ms);
                        result = ms.ToArray();
                    }
                }
            }
            catch (WebException e)
            {
                HttpWebResponse r = e.Response as HttpWebResponse;
                error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
            }
            catch (Exception e) { error = e.Message; }
            done = true;
        }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1 : 0; } }
        public override bool keepWaiting { get { return !done; } }
        public byte[] bytes { get { return result; } }
        public string text { get { string s = Encoding.UTF8.GetString(result); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(result); return t; } }
        public void Dispose() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDoneField;
        internal float progressField;
        public bool isDone { get { return isDoneField; } }
        public float progress { get { return progressField; } }
        public bool allowSceneActivation = true;
        public int priority;
    }
}
