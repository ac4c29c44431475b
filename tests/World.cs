// Test helper: a fresh engine world for each test (the engine stand-in is one world).
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        EngineHost.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zs-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
    }
}
