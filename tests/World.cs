// Test helper: a fresh engine world for each test (the engine stand-in is one world), the host's
// placeholder assets and scenes, and the player's input as the example host passes it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    static readonly System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.CurrentCulture;

    /// <summary>A device whose regional format writes decimal commas.</summary>
    protected static void CommaDecimals() { System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); }

    protected World()
    {
        EngineHost.Reset();
        ResetStatics();
        EngineHost.RethrowExceptions = true;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zs-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
    }

    public virtual void Dispose()
    {
        System.Globalization.CultureInfo.CurrentCulture = Culture;
        EngineHost.Reset();
        EngineHost.RethrowExceptions = false;
    }

    // Script statics outlive a scene in one process: events, object references, quitting flags.
    static void ResetStatics()
    {
        foreach (var assembly in new[] { typeof(Weapon).Assembly, typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs).Assembly })
            foreach (var type in assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                        f.SetValue(null, null);
        foreach (var type in typeof(Weapon).Assembly.GetTypes())
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(SingletonTemporary<>)))
                    t.GetField("applicationIsQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    /// <summary>The host's assets and scenes, scene 0 loaded and its first frame run.</summary>
    protected static void Boot() { Game.Boot(); }

    /// <summary>From the menu, starts level <paramref name="id"/> of the level list and runs until the gameplay is loaded.</summary>
    protected static void StartLevel(int id)
    {
        Boot();
        Levels_Manager.GetInstance().LoadLevel(id);
        for (int i = 0; i < 100 && !(Find<LoadGameplayComponent>() is var l && l != null && l.isLoaded); i++) Frames(Program.Frame);
        Frames(0.1f);
    }

    protected static void Frames(float seconds) { EngineHost.Run(seconds, Program.Frame); }

    /// <summary>The player's input, as the example host reads it (tap, press, release, drag, set, key, wait).</summary>
    protected static string Input(string line) { return Program.Command(line.Split(' ')); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    protected static GameObject Named(string name) { return GameObject.Find(name); }
    protected static string Text(string name) { return Named(name).GetComponent<UnityEngine.UI.Text>().text; }
}
