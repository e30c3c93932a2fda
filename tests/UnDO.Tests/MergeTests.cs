/*
 * Tests merging selected grunt zombies into a speed zombie through the HUD mutate button. Each
 * test builds a mission with a row of player zombies, a speed-zombie prefab and a button that
 * holds it. It steps the engine, gives flesh, selects all units and sends OnClick to the button.
 * The assertions then follow the flesh charged or refunded, the selection, the merging units and,
 * for mission 3, the popup that waits for a mutation the player has paid for.
 * EngineHost.Exceptions is checked last, so any error raised during the run fails the test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 9: zombie merge and mutate into a special zombie.
public class MergeTests : GameTest
{
    /// <summary>
    /// The speed zombie as its prefab holds it: its profile with the flesh it costs, a spawn clip
    /// that ends its spawning, and the frenzy ability.
    /// </summary>
    internal static GameObject SpeedZombiePrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("speedzombie_unit", true, 150, 20);
        AbilityTests.Edit(prefab, root =>
        {
            UnitProfile profile = root.GetComponent<UnitProfile>();
            profile.type = UnitProfile.UnitType.SpeedZombie;
            profile.fleshCost = 100f;
            // The event at 1.45 s falls inside the 1.5 s clip, so with WrapMode.Once it fires a
            // single time, just before the clip ends; the merge test relies on it to clear
            // isSpawning within 3 s.
            AnimationClip spawn = MissionScene.Clip("spawn_unity", 1.5f, WrapMode.Once,
                MissionScene.Event(1.45f, "DoSpawnComplete"));
            root.GetComponentInChildren<Animation>().AddClip(spawn, spawn.name);
            root.GetComponent<ZombieAnimationSynchronizer>().spawnAnimations = new List<AnimationClip> { spawn };
            FrenzyWeapon frenzy = MissionScene.Child(root.transform.Find("weapons").gameObject, "frenzy")
                .AddComponent<FrenzyWeapon>();
            // Frenzy becomes the only special ability, because this assignment replaces whatever
            // list the base prefab held.
            root.GetComponent<CombatBehavior>().specialAbilities = new List<SpecialAbility> { frenzy };
        });
        return prefab;
    }

    /// <summary>The HUD's speed mutate button.</summary>
    internal static MutateButtonHandler MutateButton(GameObject morphPrefab)
    {
        GameObject button = new GameObject("01_MutateButtonSpeed");
        button.layer = MissionScene.LayerUI;
        button.AddComponent<BoxCollider>();
        button.AddComponent<UISprite>().spriteName = "mutate_speed";
        button.AddComponent<UIButton>();
        MutateButtonHandler handler = button.AddComponent<MutateButtonHandler>();
        handler.morphPrefab = morphPrefab;
        // Each merge takes three units, so with four zombies selected one is left over, as the
        // merge test counts.
        handler.numUnitsRequired = 3;
        return handler;
    }

    /// <summary>The player's grunt zombies in a row along x.</summary>
    static MissionScene.Mission Mission(int zombies, float spacing)
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        for (int i = 0; i < zombies; i++)
            mission.Zombies.Add(MissionScene.Place(mission.ZombiePrefab, new Vector3(spacing * (i - 1), 0f, 0f), true));
        return mission;
    }

    [Fact]
    public void ThreeSelectedZombiesMergeIntoASpeedZombie()
    {
        MissionScene.Mission mission = Mission(4, 2f);
        MutateButtonHandler button = MutateButton(SpeedZombiePrefab());
        RtsPlayerManager manager = mission.PlayerManager;
        EngineHost.Step(3);
        // 150 is enough for one merge at the 100 fleshCost set on the prefab.
        manager.addFlesh(150);

        TapButton("Select All");
        EngineHost.Send(button.gameObject, "OnClick", null);
        // 150 given minus the 100 fleshCost leaves 50, and the three merging units leave a
        // selection of one.
        Assert.Equal(50, manager.getFlesh());
        Assert.Single(manager.GetRtsControls().GetSelectedUnits());

        // Three of the four grunts are used up; their destroyed objects compare equal to null
        // through Unity's overloaded equality.
        Assert.True(EngineHost.RunUntil(() => mission.Zombies.FindAll(z => z == null).Count == 3, 20f));
        BaseCharacter speed = manager.GetControlledZombies().Find(z => z.name.StartsWith("speedzombie_unit"));
        Assert.NotNull(speed);
        // The leftover grunt plus the new speed zombie.
        Assert.Equal(2, manager.GetControlledZombies().Count);
        Assert.True(EngineHost.RunUntil(() => !speed.isSpawning, 3f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AMemberKilledWhileGatheringCancelsTheMergeAndRefundsTheFlesh()
    {
        MissionScene.Mission mission = Mission(3, 8f);
        MutateButtonHandler button = MutateButton(SpeedZombiePrefab());
        RtsPlayerManager manager = mission.PlayerManager;
        EngineHost.Step(3);
        // Exactly the 100 cost, so the click leaves 0 and the refund below is plain to see.
        manager.addFlesh(100);
        TapButton("Select All");
        EngineHost.Send(button.gameObject, "OnClick", null);
        Assert.Equal(0, manager.getFlesh());
        // Half a second, so the zombies 8 units apart are still walking toward each other when one
        // of them dies.
        EngineHost.Run(0.5f);

        BaseCharacter victim = mission.Zombies[0];
        victim.DoDamage(new UnDO.WeaponHit(1000, null, victim, null));
        // Killing a gathering member cancels the merge and gives back the full 100 at once.
        Assert.Equal(100, manager.getFlesh());
        EngineHost.Run(2f);
        Assert.False(mission.Zombies[1].CombatAgent.IsMerging());
        Assert.False(mission.Zombies[2].CombatAgent.IsMerging());
        // After the cancel, the survivors must hold no command and must be selectable again by a
        // click just above one of them.
        Assert.Equal(Commandable.CommandStatus.NotInCommand, mission.Zombies[1].CombatAgent.Commandable.Status);
        AbilityTests.Click(mission.Zombies[2].transform.position + Vector3.up);
        Assert.True(mission.Zombies[2].IsSelected());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Mission3PopupWaitsForAMutationThatThePlayerCanPay()
    {
        MissionScene.Mission mission = Mission(3, 2f);
        MutateButtonHandler button = MutateButton(SpeedZombiePrefab());
        // The button starts disabled; the assertion after the popup is activated shows that the
        // popup enables it again.
        button.EnableMutateButton(false);
        GameObject popup = new GameObject("speed_mutate_popup");
        popup.SetActive(false);
        Mission03_SpeedMutatePopupHandler handler = popup.AddComponent<Mission03_SpeedMutatePopupHandler>();
        handler.checkbox = MissionScene.Child(popup, "checkbox").AddComponent<UIToggle>();
        handler.attackWarningPopup = new GameObject("attack_warning");
        handler.attackWarningPopup.SetActive(false);
        RtsPlayerManager manager = mission.PlayerManager;
        EngineHost.Step(3);
        // 60 is below the 100 cost, so the first click must not merge: the checkbox stays off and
        // all three units stay selected.
        manager.addFlesh(60);
        popup.SetActive(true);
        Assert.True(button.GetComponent<UIButton>().isEnabled);

        TapButton("Select All");
        EngineHost.Send(button.gameObject, "OnClick", null);
        EngineHost.Step();
        Assert.False(handler.checkbox.value);
        Assert.Equal(3, manager.GetRtsControls().GetSelectedUnits().Count);

        // 60 more makes 120; the paid merge leaves 20 and ticks the checkbox.
        manager.addFlesh(60);
        EngineHost.Send(button.gameObject, "OnClick", null);
        EngineHost.Step();
        Assert.True(handler.checkbox.value);
        Assert.Equal(20, manager.getFlesh());
        // The attack warning is still hidden 1.5 s after the merge and is shown by 2.5 s.
        EngineHost.Run(1.5f);
        Assert.False(handler.attackWarningPopup.activeSelf);
        EngineHost.Run(1f);
        Assert.True(handler.attackWarningPopup.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
