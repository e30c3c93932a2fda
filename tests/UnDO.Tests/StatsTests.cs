/*
 * Checks that stat changes drive achievements. BuildStats creates the stats and achievement
 * managers plus one trigger that ties a stat name and threshold to an achievement, optionally
 * reporting progress. One test raises a tank-kill count through real combat and checks both the
 * progress and that the stat survives EngineHost.Reset. The other sets stats directly to show that
 * without progress reporting only crossing the threshold counts.
 */
using UnityEngine;
using Xunit;

// Job 24: stats and achievements.
public class StatsTests : GameTest
{
    /// <summary>The scene's StatsManager and AchievementManager, and an achievement trigger on a stat.</summary>
    static void BuildStats(string statName, double triggerValue, string achievement, bool reportProgress)
    {
        new GameObject("StatsManager").AddComponent<StatsManager>();
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
        StatsAchievementTriggerByValue trigger = new GameObject(achievement).AddComponent<StatsAchievementTriggerByValue>();
        trigger.handledStatName = statName;
        trigger.triggerValue = triggerValue;
        trigger.achievementName = achievement;
        trigger.reportAchievementProgress = reportProgress;
    }

    [Fact]
    public void TankKillsCountTowardAnAchievementAndAreKept()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // With a threshold of 2, one kill reports progress 50 (1 of 2) and two kills report 100.
        BuildStats("tankKills", 2, "MightyDead", true);
        mission.ZombiePrefab.GetComponent<UnitProfile>().type = UnitProfile.UnitType.TankZombie;
        // 100 damage per hit lets the tank zombie finish each human well within the 20 s waits.
        mission.ZombiePrefab.GetComponentInChildren<MeleeWeapon>().damage = 100;
        MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter first = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 4f), false);
        BaseCharacter second = MissionScene.Place(mission.HumanPrefab, new Vector3(1f, 0f, 4f), false);
        first.CombatAgent.aggro = second.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;

        Assert.True(EngineHost.RunUntil(() => !first.IsAlive || !second.IsAlive, 20f));
        Assert.Equal(50, EngineHost.AchievementProgress("MightyDead"));
        Assert.True(EngineHost.RunUntil(() => !first.IsAlive && !second.IsAlive, 20f));
        Assert.Equal(100, EngineHost.AchievementProgress("MightyDead"));
        Assert.Empty(EngineHost.Exceptions);

        // After Reset, a fresh StatsManager still reads 2 kills, so the count was stored outside
        // the scene.
        EngineHost.Reset();
        new GameObject("StatsManager").AddComponent<StatsManager>();
        Assert.Equal(2, StatsManager.Instance.GetStat("tankKills"));
    }

    [Fact]
    public void WithoutProgressOnlyCrossingTheValueCompletesTheAchievement()
    {
        BuildStats("fleshSpent", 500, "BigSpender", false);
        EngineHost.Step();

        // 300 is under the 500 threshold, so progress stays 0; a second 300 makes 600 and jumps
        // straight to 100.
        StatsManager.Instance.IncrementStat("fleshSpent", 300);
        // A different stat, however large, must not touch this achievement.
        StatsManager.Instance.SetStat("tankKills", 900);
        Assert.Equal(0, EngineHost.AchievementProgress("BigSpender"));
        StatsManager.Instance.IncrementStat("fleshSpent", 300);
        Assert.Equal(100, EngineHost.AchievementProgress("BigSpender"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
