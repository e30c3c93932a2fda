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

    /// <summary>Presses a named input button for one frame, as the player taps it.</summary>
    protected static void TapButton(string name)
    {
        EngineHost.PressButton(name);
        EngineHost.Step();
        EngineHost.ReleaseButton(name);
        EngineHost.Step();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(EngineHost.DataFolder, true);
    }
}
