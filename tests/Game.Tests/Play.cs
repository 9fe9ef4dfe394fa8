using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a new process would: no object alive, the game's static references to
/// objects cleared, an empty save folder, then SceneGame loaded and its first frame run.
/// </summary>
public static class Play
{
    public static void Launch(bool p_newSave = true)
    {
        Host.Reset();
        foreach (Type type in typeof(Obdevel.Game).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!type.ContainsGenericParameters && !f.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        if (p_newSave)
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        Scenes.Register();
        Host.LoadScene("SceneGame");
        Host.Step();
    }

    public static T Find<T>(string p_name) where T : Component
    {
        return GameObject.Find(p_name).GetComponent<T>();
    }

    /// <summary>A button press as the host makes it (`click BUTTON`), then the next frame; the button must show.</summary>
    public static void Click(string p_button)
    {
        Assert.False(Hidden(p_button));
        Host.Step();
    }

    /// <summary>Presses as the host does; true when no active button of that name was there to press.</summary>
    public static bool Hidden(string p_button)
    {
        Program.Run(new[] { "click", p_button });
        return Host.Reports.Remove("no active button " + p_button);
    }
}
