// Stand-in for UnityEngine.SceneManagement: scenes are built from the player's table at the end of
// the frame in which they are asked for; an asynchronous load advances a step each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Values run from zero here, unlike Unity's fixed key codes.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow, Home, End, Menu,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2, LeftShift, RightShift, LeftControl, RightControl
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly EngineRuntime.SceneData data;
        internal Scene(EngineRuntime.SceneData data) { this.data = data; }
        public string name { get { return data == null ? "" : data.name; } }
        public bool isLoaded { get { return data != null; } }
        /// <summary>
        /// Always -1 here, whereas Unity gives the scene's build-settings index.
        /// </summary>
        public int buildIndex { get { return -1; } }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
    }

    public static class SceneManager
    {
        class Load { public string name; public AsyncOperation op; }
        static readonly List<Load> loads = new List<Load>();

        public static Scene GetActiveScene() { return new Scene(EngineRuntime.Active); }
        public static void LoadScene(string name) { EngineRuntime.LoadScene(name); }
        /// <summary>
        /// Mode is ignored, here and in LoadSceneAsync, so every load replaces the scene; Unity's
        /// Additive keeps the open scenes.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) { EngineRuntime.LoadScene(name); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            Load l = new Load { name = name, op = new AsyncOperation() };
            loads.Add(l);
            return l.op;
        }

        /// <summary>Each frame a load gets 0.3 further, up to 0.9; then, when activation is allowed, the scene switches.</summary>
        internal static void Advance()
        {
            foreach (Load l in loads.ToList())
            {
                if (l.op.progressField < 0.9f) l.op.progressField = Mathf.Min(0.9f, l.op.progressField + 0.3f);
                else if (l.op.allowSceneActivation)
                {
                    loads.Remove(l);
                    l.op.progressField = 1;
                    l.op.isDoneField = true;
                    EngineRuntime.LoadScene(l.name);
                }
            }
        }
        internal static void Reset() { loads.Clear(); }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        /// <summary>
        /// An unknown name gives a layer from 8 to 31 taken from its hash, where Unity gives -1;
        /// GetMask then sets a bit for it.
        /// </summary>
        public static int NameToLayer(string name) { int i = System.Array.IndexOf(names, name); return i >= 0 ? i : 8 + System.Math.Abs(name.GetHashCode() % 24); }
        public static string LayerToName(int layer) { return layer < names.Length ? names[layer] : ""; }
        public static int GetMask(params string[] layers) { int m = 0; foreach (string l in layers) m |= 1 << NameToLayer(l); return m; }
        public static implicit operator int(LayerMask m) { return m.value; }
    }
}
