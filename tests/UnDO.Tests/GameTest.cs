using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a new, empty scene with its own data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "undo-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.DataFolder);
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(EngineHost.DataFolder, true);
    }
}
