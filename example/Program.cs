using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds one mission scene in code, as a scene file would
/// hold it, plays it until the mission ends or two minutes of game time pass, and prints what the
/// game logs and how the mission ended.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.Reset();
        EngineHost.LevelName = "mission01_SmallTown";
        EngineHost.Echo = args.Length > 0 && args[0] == "-v";
        MissionScene.Mission mission = MissionScene.Build(3, 3);
        EngineHost.RunUntil(() => mission.Result.HasValue, 120f);

        foreach (string line in EngineHost.Log)
            if (!EngineHost.Echo && !line.StartsWith("[Fine") && !line.StartsWith("[Debug")) Console.WriteLine(line);
        Console.WriteLine("Played " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s).");
        Console.WriteLine("Zombies controlled: " + mission.PlayerManager.GetControlledZombies().Count
            + ", humans left: " + mission.PlayerManager.HumanUnits.Count);
        Console.WriteLine(mission.Result.HasValue
            ? "Mission ended: " + (mission.Result.Value ? "success" : "failure")
            : "Mission did not end in time.");
        return mission.Result.HasValue ? 0 : 1;
    }
}
