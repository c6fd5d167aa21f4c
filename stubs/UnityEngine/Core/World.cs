// Stand-in for Unity's player loop and scene loading (the engine is not rebuilt): the one world the stand-in keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoreWorld
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double due;
            internal float rate;
            internal int frame;
            internal bool done;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<string> log = new List<string>();
        internal static string pendingLevel, levelName = "";
        internal static int assetDepth;
        internal static bool quit;
        internal static GameObject pendingOwner;
        static double fixedAcc;

        // ---- messages: methods found by name in the class and its bases, private ones included ----
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var l = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && l.TrueForAll(x => x.GetBaseDefinition() != m.GetBaseDefinition()))
                        l.Add(m);
            return cache[(type, name)] = l.ToArray();
        }

        static MethodInfo Method0(Type type, string name) => Array.Find(Methods(type, name), m => m.GetParameters().Length == 0);

        internal static object Message(Component c, string name)
        {
            MethodInfo m = Method0(c.GetType(), name);
            return m == null ? null : Call(c, m, null);
        }

        internal static bool Send(Component c, string name, object arg)
        {
            foreach (MethodInfo m in Methods(c.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { Call(c, m, null); return true; }
                Type pt = ps[0].ParameterType;
                if (arg == null ? true : pt.IsInstanceOfType(arg))
                {
                    Call(c, m, new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
                    return true;
                }
            }
            return false;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        static void Fail(Exception e)
        {
            MethodBase at = new StackTrace(e).GetFrame(0)?.GetMethod();
            Write("Error", e.GetType().Name + ": " + e.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
            if (Host.LogEcho) Console.Error.WriteLine(e);
        }

        internal static void Write(string kind, object message)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            log.Add(line);
            if (Host.LogEcho) Console.WriteLine(line);
        }

        // ---- activation ----
        static bool On(Component c) => !(c is Behaviour b) || b.enabled;
        static bool Live(Component c) => !c.destroyed && !c.m_GameObject.isAsset && On(c) && c.m_GameObject.activeInHierarchy;

        internal static void Activate(Component c)
        {
            if (!c.m_Awoken) { c.m_Awoken = c.m_Waking = true; Message(c, "Awake"); c.m_Waking = false; }
            if (!c.destroyed && On(c) && c.m_GameObject.activeInHierarchy) Message(c, "OnEnable");
        }

        static void Deactivate(Component c)
        {
            if (c.m_Awoken && On(c)) Message(c, "OnDisable");
            foreach (Coroutine co in routines) if (co.owner == (object)c) co.done = true;
        }

        static void Collect(Transform t, List<GameObject> l)
        {
            l.Add(t.gameObject);
            foreach (Transform k in t.kids) Collect(k, l);
        }

        // Runs change, then Awake/OnEnable or OnDisable on every object of the subtree whose activeInHierarchy changed.
        internal static void ChangeActive(GameObject root, Action change)
        {
            var nodes = new List<GameObject>();
            Collect(root.transform, nodes);
            var before = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject g = nodes[i];
                if (g.destroyed || g.isAsset || g.activeInHierarchy == before[i]) continue;
                bool now = !before[i];
                foreach (Component c in g.comps.ToArray()) if (!c.destroyed) { if (now) Activate(c); else Deactivate(c); }
            }
        }

        // ---- destruction ----
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                var nodes = new List<GameObject>();
                Collect(g.transform, nodes);
                if (!g.isAsset)
                    foreach (GameObject n in nodes)
                        if (n.activeInHierarchy) foreach (Component c in n.comps.ToArray()) Deactivate(c);
                foreach (GameObject n in nodes)
                {
                    foreach (Component c in n.comps.ToArray()) Kill(c);
                    n.destroyed = true;
                }
                if (!(g.transform.p is null)) g.transform.p.kids.Remove(g.transform);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error
                // saying the Transform component can't be destroyed and that the GameObject should
                // be destroyed instead.
                if (c is Transform) return;
                if (!c.m_GameObject.isAsset && c.m_GameObject.activeInHierarchy) Deactivate(c);
                Kill(c);
                c.m_GameObject.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.m_Awoken && !c.m_GameObject.isAsset) Message(c, "OnDestroy");
            c.destroyed = true;
            foreach (Coroutine co in routines) if (co.owner == (object)c) co.done = true;
        }

        // ---- lookup ----
        internal static Object[] FindAll(Type type, bool everything)
        {
            var l = new List<Object>();
            foreach (bool assets in new[] { false, true })
            {
                if (assets && !everything) break;
                foreach (GameObject g in objects)
                {
                    if (g.destroyed || g.isAsset != assets || (!everything && !g.activeInHierarchy)) continue;
                    if (type.IsInstanceOfType(g)) l.Add(g);
                    foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
                }
            }
            Array a = Array.CreateInstance(type, l.Count);
            for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
            return (Object[])a;
        }

        // ---- scenes ----
        internal static void LoadNow(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Write("Error", "Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && !g.isAsset && g.transform.p is null && !g.keep) DestroyNow(g);
                Compact();
                levelName = name;
            }
            build();
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation { level = name, additive = additive };
            loads.Add(op);
            return op;
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        // ---- coroutines ----
        internal static void Resume(Coroutine co)
        {
            co.frame = Time.frameCount;
            while (co.stack.Count > 0)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Fail(x); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Time.t + w.seconds;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.t + 1e-6 >= co.until;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                // A WWW counts as finished as soon as it is checked, so the coroutine resumes at
                // once; in Unity it waits until the download has completed.
                case WWW w: w.Finish(); return true;
                default: return true;
            }
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.frameCount++;
            // Each frame adds the fixed step Time.Frame, scaled by timeScale, to game time and the
            // unscaled step to real time; Unity measures the wall-clock time that has passed
            // instead.
            Time.t += Time.Frame * Time.timeScale;
            Time.rt += Time.Frame;

            for (int i = 0; i < comps.Count; i++)
            {
                Component c = comps[i];
                if (c.m_Started || !c.m_Awoken || !Live(c)) continue;
                c.m_Started = true;
                if (Message(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }

            fixedAcc += Time.Frame * Time.timeScale;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }

            Each("Update");

            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.m_GameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.frame != Time.frameCount && Ready(co)) Resume(co);
            }
            routines.RemoveAll(co => co.done);

            foreach (Invocation iv in invokes.ToArray())
            {
                if (iv.owner.destroyed) { iv.done = true; continue; }
                if (iv.done || iv.frame == Time.frameCount || Time.t + 1e-6 < iv.due) continue;
                if (iv.rate > 0) iv.due += iv.rate; else iv.done = true;
                MethodInfo m = Method0(iv.owner.GetType(), iv.name);
                if (m != null) Call(iv.owner, m, null);
                else Write("Error", "Trying to Invoke method: " + iv.owner.GetType().Name + "." + iv.name + " couldn't be called.");
            }
            invokes.RemoveAll(iv => iv.done);

            Each("LateUpdate");

            GUI.BeginPass();
            Each("OnGUI");
            GUI.EndPass();

            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].Value > Time.t + 1e-6) continue;
                Object o = doomed[i].Key;
                doomed.RemoveAt(i--);
                DestroyNow(o);
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                // An async load finishes on a fixed count of frames: progress is 0.3, 0.6 and 0.9
                // after its first three frames and the scene loads on the fourth, while in Unity
                // the frames it takes depend on the scene being loaded.
                if (++op.steps < 4) { op.progress = op.steps * 0.3f; continue; }
                loads.Remove(op);
                LoadNow(op.level, op.additive);
                op.progress = 1f;
                op.isDone = true;
            }
            if (pendingLevel != null)
            {
                string n = pendingLevel;
                pendingLevel = null;
                LoadNow(n, false);
            }
            Compact();

            Input.EndFrame();
        }

        static void Each(string method)
        {
            foreach (Component c in comps.ToArray()) if (c.m_Started && Live(c)) Message(c, method);
        }

        internal static void Quit()
        {
            if (quit) return;
            quit = true;
            foreach (Component c in comps.ToArray()) if (c is MonoBehaviour && Live(c)) Message(c, "OnApplicationQuit");
            PlayerPrefs.Flush();
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
            scenes.Clear(); resources.Clear(); log.Clear();
            pendingLevel = null; levelName = ""; pendingOwner = null; assetDepth = 0; quit = false; fixedAcc = 0;
            Time.ResetState();
            // The screen is always 1280 by 720 after a reset, not the size of a real display as in
            // Unity.
            Screen.w = 1280; Screen.h = 720; Screen.sleepTimeout = -2;
            Application.ResetState();
            // The random state is seeded with 0 on every reset, so runs repeat; Unity seeds it
            // differently each time the player starts.
            Random.Seed(0);
            PlayerPrefs.ResetState();
            Input.ResetState();
            GUI.ResetState();
            RiseSdk.ResetState();
            Physics.ResetState();
        }
    }
}
