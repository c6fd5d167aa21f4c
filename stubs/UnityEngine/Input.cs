// Stand-in for Unity's Input and KeyCode (the engine is not rebuilt): pointer, keys, tilt and axes set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's key codes exist here, with Unity's numeric values.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        // Mouse button b is the key Mouse0 + b. A press, a release and an axis value last one frame.
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), once = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse, tilt;

        public static Vector3 mousePosition => mouse;
        public static Vector3 acceleration => tilt;
        public static bool anyKey => held.Count > 0 || once.Count > 0;
        public static bool GetKey(KeyCode k) => held.Contains(k) || once.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis name with no value set gives 0 here, whereas Unity throws an ArgumentException
        /// for a name not set up in its input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void EndFrame() { down.Clear(); up.Clear(); once.Clear(); axes.Clear(); }
        internal static void ResetState() { EndFrame(); held.Clear(); mouse = tilt = Vector3.zero; }
    }

    public static partial class Host
    {
        public static void SetMouse(float x, float y) => Input.mouse = new Vector3(x, y, 0f);
        public static void MouseDown() => Hold(KeyCode.Mouse0);
        public static void MouseUp() => Release(KeyCode.Mouse0);
        public static void KeyDown(KeyCode k) { Input.down.Add(k); Input.once.Add(k); }
        public static void Hold(KeyCode k) { if (Input.held.Add(k)) Input.down.Add(k); }
        public static void Release(KeyCode k) { if (Input.held.Remove(k)) Input.up.Add(k); }
        public static void Tilt(float x) => Input.tilt.x = x;
        public static void SetAxis(string name, float v) => Input.axes[name] = v;
    }
}
