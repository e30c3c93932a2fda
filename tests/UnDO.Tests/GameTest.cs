using System;
using System.IO;
using System.Threading;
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

    /// <summary>Plays one frame on another thread; answers false when it has not ended within the seconds (it hangs).</summary>
    protected static bool StepEnds(int seconds)
    {
        Thread frame = new Thread(() => EngineHost.Step()) { IsBackground = true };
        frame.Start();
        return frame.Join(seconds * 1000);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(EngineHost.DataFolder, true);
    }
}
