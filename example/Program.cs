// The example host: does Unity's part on the stand-in in stubs/. It registers the scenes of one program, loads the
// first one and plays frames, reading the host commands of the README from standard input, one a line.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Takes the program name from the first argument, or an empty string when there is none, which
    /// Start rejects with exit code 2. The first scene gets one frame before any command is read.
    /// The loop stops at the end of input or as soon as Host.QuitRequested is set.
    /// </summary>
    public static int Main(string[] args)
    {
        string program = args.Length > 0 ? args[0] : "";
        string first = Start(program);
        if (first == null) { Console.Error.WriteLine("usage: dotnet run --project example -- race|turret|samples"); return 2; }
        Host.LoadScene(first);
        Host.Frames(1);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines whose first non-blank character is # are skipped, so a command
            // file can carry notes.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            // A failing command is printed as "! TypeName: message" and the loop goes on. A
            // missing argument, for example, shows up here as IndexOutOfRangeException, and an
            // unparseable number as FormatException.
            try { Run(line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
        }
        if (Host.QuitRequested) Console.WriteLine("(quit)");
        Application.Quit(); // the end of the input ends the program as Unity ends it
        return 0;
    }

    // Resets the stand-in and registers the program's scenes and assets; returns its first scene.
    public static string Start(string program)
    {
        Host.Reset();
        switch (program)
        {
            case "race": RaceScenes.Register(); return "MainMenu";
            case "turret": TurretScenes.Register(); return "MainMenu";
            case "samples": SampleScenes.Register(); return "Samples";
        }
        return null;
    }

    /// <summary>
    /// Expects a trimmed, non-empty line. w[0] is the command word, and rest is everything after
    /// it, trimmed, with its inner spaces kept, so "show /Main Camera" passes the whole path "/Main
    /// Camera".
    /// </summary>
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait": Host.Wait(F(w[1])); break;
            case "frames": Host.Frames(int.Parse(w[1], Inv)); break;
            case "mouse": Host.SetMouse(F(w[1]), F(w[2])); break;
            case "down": Host.MouseDown(); break;
            case "up": Host.MouseUp(); break;
            // Press and release land in separate frames, each followed by one frame, so a script
            // that polls the button sees it down and then up.
            case "click": Host.MouseDown(); Host.Frames(1); Host.MouseUp(); Host.Frames(1); break;
            case "key": Host.KeyDown(Key(w[1])); Host.Frames(1); break;
            case "hold": Host.Hold(Key(w[1])); break;
            case "release": Host.Release(Key(w[1])); break;
            case "tilt": Host.Tilt(F(w[1])); break;
            // The axis name is everything up to the last space and the value is the last word.
            // "axis Mouse ScrollWheel 0.5" sets "Mouse ScrollWheel" to 0.5.
            case "axis": Host.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), F(w[w.Length - 1])); break;
            case "gui": Host.QueueGui(rest); Host.Frames(1); break;
            case "tap": Say(Host.Tap(rest), "nothing to tap at " + rest); Host.Frames(1); break;
            case "drag": Say(Host.Drag(w[1], F(w[2]), F(w[3])), "no EventTrigger at " + w[1]); Host.Frames(1); break;
            // Any word other than "finished" passes false.
            case "ad": Host.NextAd(w[1] == "finished"); break;
            case "extra": Host.ServerExtra(System.IO.File.ReadAllText(rest)); Host.Frames(1); break;
            case "show": Show(rest); break;
            case "texts": Texts(); break;
            case "scene": Host.LoadScene(rest); Host.Frames(1); break;
            case "log": Host.LogEcho = w[1] == "on"; break;
            default: Console.WriteLine("! unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// Uses invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, Inv);
    /// <summary>
    /// Parsing ignores case, so "space" gives KeyCode.Space.
    /// </summary>
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
    static void Say(bool ok, string otherwise) { if (!ok) Console.WriteLine("! " + otherwise); }

    static void Show(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
            go = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>()
                .FirstOrDefault(g => Path(g.transform) == path);
        if (go == null) { Console.WriteLine("! nothing at " + path); return; }
        Transform t = go.transform;
        Console.WriteLine(path + " active=" + go.activeInHierarchy + " position=" + t.position + " euler=" + t.eulerAngles);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            Console.WriteLine("  " + c.GetType().Name);
            foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.DeclaringType == typeof(UnityEngine.Object) || m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(Behaviour) || m.DeclaringType == typeof(MonoBehaviour)) continue;
                if (c is Renderer && (m.Name == "material" || m.Name == "materials")) continue; // these getters instantiate
                object v;
                try
                {
                    if (m is FieldInfo f) v = f.GetValue(c);
                    else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0) v = p.GetValue(c);
                    else continue;
                }
                catch (Exception e) { v = "(" + (e.InnerException ?? e).GetType().Name + ")"; }
                Console.WriteLine("    " + m.Name + " = " + Value(v));
            }
        }
    }

    /// <summary>
    /// The checks run in order. A destroyed UnityEngine.Object reads as "null" through its bool
    /// conversion. Strings are caught before IEnumerable, so they print quoted rather than as a
    /// list of characters. A List&lt;int&gt; holding 1 and 2 prints "[1, 2]".
    /// </summary>
    static string Value(object v)
    {
        if (v == null) return "null";
        if (v is UnityEngine.Object o) return o ? o.name : "null";
        if (v is string s) return "\"" + s + "\"";
        if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
        return Convert.ToString(v, Inv);
    }

    /// <summary>
    /// Builds the path by recursing up the parents: PlayBtn under MainMenu under Canvas gives
    /// "/Canvas/MainMenu/PlayBtn".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;

    /// <summary>
    /// Prints the contents of uGUI Text and UILabel by path, then each string in Host.GuiDrawn
    /// prefixed with "gui".
    /// </summary>
    static void Texts()
    {
        foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.UI.Text)))
            Console.WriteLine(Path(t.transform) + ": " + t.text);
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
            Console.WriteLine(Path(l.transform) + ": " + l.text);
        foreach (string s in Host.GuiDrawn) Console.WriteLine("gui " + s);
    }
}
