// Stand-in for Unity's immediate-mode GUI and GUILayout (the engine is not rebuilt): nothing is drawn; each call is recorded for the host, and a click the host queued for a text is returned by the Button or Toggle drawn with it ("TEXT #N": the Nth drawn with it; "TEXT=V" or "TEXT #N=V": the slider drawn after a label that starts with TEXT takes V).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUI
    {
        static List<string> drawn = new List<string>(), last = new List<string>();
        static List<string> queued = new List<string>(), pending = new List<string>();
        static Dictionary<string, int> seen = new Dictionary<string, int>();
        static string label = "";

        public static Color color { get; set; } = Color.white;

        internal static List<string> Last { get { return last; } }
        internal static void Queue(string text) { queued.Add(text); }

        internal static void BeginPass()
        {
            color = Color.white;
            drawn = new List<string>();
            pending = queued;
            queued = new List<string>();
            seen.Clear();
            label = "";
        }

        internal static void EndPass()
        {
            last = drawn;
            pending.Clear();
        }

        internal static void ResetState()
        {
            color = Color.white;
            drawn = new List<string>();
            last = new List<string>();
            queued.Clear();
            pending.Clear();
            UICamera.lastHit = default(RaycastHit);
        }

        internal static bool Clicked(string text)
        {
            return Take(text, false) != null;
        }

        static string Take(string text, bool slider)
        {
            foreach (string e in pending)
            {
                string name = e;
                int n, eq = e.LastIndexOf('=');
                if (slider) { if (eq < 0) continue; name = e.Substring(0, eq).TrimEnd(); }
                int hash = name.LastIndexOf(" #");
                if (hash >= 0 && int.TryParse(name.Substring(hash + 2), out n)) name = name.Substring(0, hash);
                else n = 1;
                if (slider ? !text.StartsWith(name) : text != name) continue;
                seen[e] = seen.TryGetValue(e, out int k) ? k + 1 : 1;
                if (seen[e] == n) { pending.Remove(e); return e; }
            }
            return null;
        }

        internal static void Record(string kind, string text)
        {
            string line = kind + ": " + (text ?? "").Replace("\n", "\\n");
            Color c = color;
            if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
                line += " (color RGBA(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + "))";
            drawn.Add(line);
        }

        internal static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Unity's GUI.Button returns true when a mouse click is released over it; here it returns
        /// true only when the host has queued a click for exactly this text.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Record("Button", text);
            return Clicked(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (Clicked(text)) value = !value;
            Record("Toggle", text + (value ? " [on]" : " [off]"));
            return value;
        }

        public static void Label(Rect position, string text) { Record("Label", text); label = text ?? ""; }
        public static void Box(Rect position, string text) { Record("Box", text); }

        /// <summary>
        /// The value changes only through a queued host entry matched against the last label drawn,
        /// not through mouse dragging as in Unity.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            string e = Take(label, true);
            if (e != null) value = float.Parse(e.Substring(e.LastIndexOf('=') + 1), CultureInfo.InvariantCulture);
            value = Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
            Record("Slider", F(value) + " (" + F(leftValue) + ".." + F(rightValue) + ")");
            return value;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", image != null ? image.name : "none");
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.Record("Label", text); }

        public static bool Button(string text)
        {
            GUI.Record("Button", text);
            return GUI.Clicked(text);
        }

        /// <summary>
        /// Layout groups have empty bodies here, so nothing is arranged; Unity places the controls
        /// drawn between them side by side.
        /// </summary>
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }
}
