using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds one mission scene in code, as a scene file would
/// hold it, plays it and prints what the game logs and how the mission ended.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.Reset();
        EngineHost.Echo = true;
        GameObject manager = new GameObject("PlayerManager");
        manager.AddComponent<RtsPlayerManager>();
        EngineHost.Run(1f);
        Console.WriteLine("Played " + Time.frameCount + " frames.");
        return 0;
    }
}
