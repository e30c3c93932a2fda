/*
 * Checks that bought upgrade levels change a zombie when it is placed in a mission, and that saved
 * levels come back after an engine reset. One helper builds the UpgradeManager with the
 * cannibalize upgrade as its only list entry. Another builds a zombie prefab marked Upgradable,
 * with its consume-flesh ability disabled. Levels are set through UpgradeManager.Instance before
 * the mission exists, and the stats are read two steps after placement.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 18: upgrades.
public class UpgradeTests : GameTest
{
    /// <summary>The UpgradeManager object that the menu scene holds, with the cannibalize upgrade below it.</summary>
    static CannibalizeUpgrade BuildUpgradeManager()
    {
        GameObject go = new GameObject("UpgradeManager");
        // Kept inactive while the upgrades list is set, so UpgradeManager wakes with the list
        // already filled.
        go.SetActive(false);
        CannibalizeUpgrade cannibalize = MissionScene.Child(go, "Cannibalize").AddComponent<CannibalizeUpgrade>();
        go.AddComponent<UpgradeManager>().upgrades = new List<Upgrade> { cannibalize };
        go.SetActive(true);
        return cannibalize;
    }

    /// <summary>The zombie prefab as the game holds it: upgradable, with the consume flesh ability off until bought.</summary>
    static GameObject UpgradableZombie()
    {
        GameObject prefab = MissionScene.ZombiePrefab();
        prefab.AddComponent<Upgradable>();
        GameObject ability = MissionScene.Child(prefab.transform.Find("weapons").gameObject, "consume_flesh");
        ConsumeFleshAbility consume = ability.AddComponent<ConsumeFleshAbility>();
        // Left off so that only a bought cannibalize level can turn it on.
        consume.enabled = false;
        prefab.GetComponent<CombatBehavior>().specialAbilities = new List<SpecialAbility> { consume };
        return prefab;
    }

    [Fact]
    public void BoughtUpgradesRaiseAPlacedZombie()
    {
        CannibalizeUpgrade cannibalize = BuildUpgradeManager();
        EngineHost.Step();
        UpgradeManager.Instance.setUpgradeLevel("GruntSpeed", 2);
        UpgradeManager.Instance.setUpgradeLevel("GruntDamage", 3);
        UpgradeManager.Instance.setUpgradeLevel("GruntHealth", 2);
        cannibalize.Unlock(1);

        MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(UpgradableZombie(), Vector3.zero, true);
        EngineHost.Step(2);

        // Two steps after placement each level has applied: run speed 3.85, melee damage 29, and
        // health 110, with current health raised together with the maximum.
        Assert.Equal(3.85f, zombie.GetComponent<NavBehavior>().runSpeed, 3);
        Assert.Equal(29, zombie.GetComponentInChildren<MeleeWeapon>().damage);
        Assert.Equal(110, zombie.MaxHealth);
        Assert.Equal(110, zombie.Health);
        Assert.True(zombie.GetComponentInChildren<ConsumeFleshAbility>().enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SavedLevelsComeBackAndOnlyZombiesTakeThem()
    {
        BuildUpgradeManager();
        EngineHost.Step();
        UpgradeManager.Instance.setUpgradeLevel("GruntHealth", 4);

        // After the reset, GruntHealth 4 still shows as 120 maximum health, while the cannibalize
        // level reads 0.
        EngineHost.Reset();
        CannibalizeUpgrade cannibalize = BuildUpgradeManager();
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject prefab = UpgradableZombie();
        // Enabled on the prefab so the test can see cannibalize level 0 switch it off.
        prefab.GetComponentInChildren<ConsumeFleshAbility>().enabled = true;
        BaseCharacter zombie = MissionScene.Place(prefab, Vector3.zero, true);
        mission.HumanPrefab.AddComponent<Upgradable>();
        // The human also carries Upgradable but keeps its 60 health.
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 20f), false);
        EngineHost.Step(2);

        Assert.Equal(0, cannibalize.GetLevel());
        Assert.False(zombie.GetComponentInChildren<ConsumeFleshAbility>().enabled);
        Assert.Equal(120, zombie.MaxHealth);
        Assert.Equal(60, human.MaxHealth);
        Assert.Empty(EngineHost.Exceptions);
    }
}
