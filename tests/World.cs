// Test helper: each test starts from the stand-in's reset, a PlayerPrefs file of its own and the project's
// static state as a fresh process has it.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    // Resets the stand-in; with a program name, registers its scenes and loads its first scene.
    public static void Fresh(string program = null)
    {
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
        Host.LogEcho = false;
        Program.Start(program ?? "");
        ResetStatics(typeof(LocalDB), "_hasInit", false, "_rankList", null, "extraDataGetted", false,
            "_selectCar", -1, "_gold", LocalDB.SALT, "gameRated", false);
        ResetStatics(typeof(MainMenu), "firstEnter", true);
        ResetStatics(typeof(InitTaltetix), "hasInit", false);
        ResetStatics(typeof(DelayInvoke), "hasInit", false);
        ResetStatics(typeof(SpawnInvader), "spawnCounter", 0);
        ResetStatics(typeof(PoliceCar), "_lastDeactiveTime", 0f);
        ResetStatics(typeof(Global), "m_gamePause", false, "m_score", 0f, "m_distance", 0f, "isShowMagnet", false,
            "isShowGod", false, "adExtraLife", false);
        ((System.Collections.IList)typeof(IceTimer).GetField("timers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        if (program == null) return;
        Host.LoadScene(program == "samples" ? "Samples" : "MainMenu");
        Host.Frames(1);
    }

    public static void ResetStatics(System.Type type, params object[] nameValues)
    {
        for (int i = 0; i < nameValues.Length; i += 2)
            type.GetField((string)nameValues[i], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(null, nameValues[i + 1]);
    }
}
