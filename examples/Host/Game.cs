// What the host does before the first frame: the placeholder assets, the scenes, scene 0.
using System.Globalization;
using UnityEngine;

public static class Game
{
    /// <summary>Registers the placeholder assets and the scenes (tests build their worlds from these too).</summary>
    public static void Setup()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assets.Register();
        Scenes.Register();
    }

    /// <summary>Loads scene 0 and runs its first frame, as Unity does at start.</summary>
    public static void Boot()
    {
        Setup();
        Application.LoadLevel(0);
        EngineHost.Step(Program.Frame);
    }
}
