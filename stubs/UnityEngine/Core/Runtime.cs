// Stand-in for Unity's runtime services (the engine is not rebuilt): Time, Screen, Application, Resources, PlayerPrefs, Debug, Random, Profiler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s (about 0.0333 s) of game time in this stub, scaled by
        /// timeScale. In Unity, deltaTime follows the real time the frame took, and smoothDeltaTime
        /// is smoothed rather than fixed.
        /// </summary>
        internal const double Frame = 1.0 / 30;
        internal static double t, rt;
        internal static bool inFixed;

        public static float time => (float)t;
        public static float deltaTime => inFixed ? fixedDeltaTime : (float)(Frame * timeScale);
        public static float smoothDeltaTime => (float)(Frame * timeScale); // the frame's, inside FixedUpdate too
        /// <summary>
        /// fixedDeltaTime is a fixed 0.02 with no setter in this stub, unlike Unity, where it
        /// defaults to 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup => (float)rt;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void ResetState()
        {
            t = rt = 0; inFixed = false; timeScale = 1f; frameCount = 0;
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the
        /// real window or display resolution.
        /// </summary>
        internal static int w = 1280, h = 720;
        public static int width => w;
        public static int height => h;
        public static int sleepTimeout { get; set; } = -2;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public sealed class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isPlaying => true;
        public static string loadedLevelName => CoreWorld.levelName;
        /// <summary>
        /// Always reports a local-area connection in this stub, unlike Unity, which reports the
        /// device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void LoadLevel(string name) => CoreWorld.pendingLevel = name;
        public static AsyncOperation LoadLevelAsync(string levelName) => CoreWorld.QueueLoad(levelName, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => CoreWorld.QueueLoad(levelName, true);
        /// <summary>
        /// Only hands the URL to CoreWorld.Write under the label OpenURL in this stub, unlike
        /// Unity, which opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => CoreWorld.Write("OpenURL", url);
        public static void Quit() => CoreWorld.Quit();

        internal static void ResetState()
        {
            targetFrameRate = -1; runInBackground = false;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => CoreWorld.resources.TryGetValue(path, out Object o) && o ? o : null;

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T t) return t;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return g.GetComponent(typeof(T)) as T;
            return null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => CoreWorld.FindAll(type, true);

        /// <summary>
        /// Frees nothing in this stub and returns an operation that is already done, at progress 1.
        /// Unity unloads unreferenced assets, and the operation finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }

    // Kept in a JSON file at Host.PlayerPrefsPath: read on first use, written by Save (and on Quit).
    public sealed class PlayerPrefs
    {
        sealed class Store
        {
            public SortedDictionary<string, int> ints { get; set; } = new SortedDictionary<string, int>(StringComparer.Ordinal);
            public SortedDictionary<string, string> strings { get; set; } = new SortedDictionary<string, string>(StringComparer.Ordinal);
        }

        static Store store;

        static Store S
        {
            get
            {
                if (store != null) return store;
                store = File.Exists(Host.PlayerPrefsPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Host.PlayerPrefsPath)) : new Store();
                store.ints = new SortedDictionary<string, int>(store.ints, StringComparer.Ordinal);
                store.strings = new SortedDictionary<string, string>(store.strings, StringComparer.Ordinal);
                return store;
            }
        }

        static void Drop(string key)
        {
            S.ints.Remove(key); S.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; }
        public static void SetString(string key, string value) { Drop(key); S.strings[key] = value; }
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteAll() => store = new Store();
        public static void Save() => File.WriteAllText(Host.PlayerPrefsPath, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));

        internal static void Flush() { if (store != null) Save(); }
        internal static void ResetState() => store = null;
    }

    public sealed class Debug
    {
        public static void Log(object message) => CoreWorld.Write("Log", message);
        public static void LogWarning(object message) => CoreWorld.Write("Warning", message);
        public static void LogError(object message) => CoreWorld.Write("Error", message);
    }

    // xorshift32, seeded by the host (0 after Reset).
    public static class Random
    {
        static uint s;

        internal static void Seed(int seed)
        {
            s = (uint)seed * 2654435761u ^ 0x9E3779B9u;
            if (s == 0) s = 1;
        }

        static uint Next()
        {
            s ^= s << 13; s ^= s >> 17; s ^= s << 5;
            return s;
        }

        static float Value() => (Next() >> 8) / 16777215f;

        public static float Range(float min, float max) => min + (max - min) * Value();

        public static int Range(int min, int max) => min >= max ? min : (int)(min + Next() % (long)((long)max - min));

        public static Quaternion rotation
        {
            get
            {
                double u1 = Value(), u2 = Value() * 2 * Math.PI, u3 = Value() * 2 * Math.PI, a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }

    public sealed class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
    }
}
