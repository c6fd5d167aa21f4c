// Host core part (no Unity counterpart): reset, scenes, prefab assets, Resources paths, frames, log, PlayerPrefs file.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public static string PlayerPrefsPath { get; set; } = "PlayerPrefs.json";
        public static bool LogEcho { get; set; } = true;
        public static List<string> Log => CoreWorld.log;
        public static bool QuitRequested => CoreWorld.quit;

        public static void Reset() => CoreWorld.Reset();

        public static void RegisterScene(string name, Action build) => CoreWorld.scenes[name] = build;

        public static void LoadScene(string name)
        {
            if (!CoreWorld.scenes.ContainsKey(name)) throw new ArgumentException("no scene registered as " + name);
            CoreWorld.LoadNow(name, false);
        }

        public static IDisposable AssetScope()
        {
            CoreWorld.assetDepth++;
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            bool closed;
            public void Dispose()
            {
                if (!closed) CoreWorld.assetDepth--;
                closed = true;
            }
        }

        public static void RegisterResource(string path, Object asset) => CoreWorld.resources[path] = asset;

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) CoreWorld.Frame();
        }

        public static void Wait(float seconds) => Frames((int)Math.Round(seconds * 30));
    }
}
