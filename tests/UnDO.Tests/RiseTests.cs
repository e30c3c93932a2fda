/*
 * Tests that a human killed while carrying Ragdoll and Meatsack rises as a zombie under the
 * player's control, and that it stays a corpse when a hit cancels resurrection or the
 * controlled-unit cap is full. PlaceMeatsack adds those components to the human prefab on its
 * first call, then places an instance; each test must set the mission field before calling it.
 * ZombifyHappened hands over the risen CombatAgent, which the tests use to follow the rise through
 * IsSpawning to its end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnDO;
using Xunit;

// Job 4: a dead human rises as a zombie.
public class RiseTests : GameTest
{
    MissionScene.Mission mission;

    BaseCharacter PlaceMeatsack(Vector3 position)
    {
        // The check keeps a second call in the same test from adding Ragdoll and Meatsack to the
        // prefab twice.
        if (mission.HumanPrefab.GetComponent<Meatsack>() == null)
        {
            Ragdoll.AddTo(mission.HumanPrefab);
            mission.HumanPrefab.AddComponent<Meatsack>();
        }
        return MissionScene.Place(mission.HumanPrefab, position, false);
    }

    [Fact]
    public void AKilledHumanRisesAsTheZombieThePlayerCommands()
    {
        mission = MissionScene.BuildBase();
        Ragdoll.Stand(mission.ZombiePrefab.GetComponentInChildren<Animation>().transform.Find("Hips"));
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = PlaceMeatsack(new Vector3(0f, 0f, 20f));
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(3);
        List<CombatAgent> risen = new List<CombatAgent>();
        human.GetComponent<Meatsack>().ZombifyHappened += risen.Add;

        human.DoDamage(new WeaponHit(100, null, human, zombie));
        // Right after the killing hit the body is listed as a meatsack. Once it has risen, the
        // list is empty.
        Assert.Contains(human, mission.PlayerManager.Meatsacks);

        Assert.True(EngineHost.RunUntil(() => risen.Count > 0, 5f));
        CombatAgent newZombie = risen[0];
        Assert.Equal(new Vector3(0f, 0f, 20f), newZombie.transform.position);
        // It gets up from where the ragdoll lies.
        Transform hips = newZombie.Animator.ActiveLOD.transform.Find("Hips");
        // Hips lower than 0.5 m show the new zombie starting from the lying pose. After spawning,
        // the hips must reach 1 m, compared to one decimal place.
        Assert.True(hips.localPosition.y < 0.5f);
        Assert.Empty(mission.PlayerManager.Meatsacks);
        Assert.Equal(new[] { zombie, newZombie.Character }, mission.PlayerManager.GetControlledZombies());
        EngineHost.Step();
        // The human's object is destroyed one step after the zombie rises.
        Assert.True(human == null);

        Assert.True(EngineHost.RunUntil(() => !newZombie.IsSpawning(), 3f));
        Assert.Equal(1f, hips.localPosition.y, 1);
        newZombie.Commandable.GoToPosition(new Vector3(5f, 0f, 20f));
        Assert.True(EngineHost.RunUntil(() => newZombie.transform.position.x > 4f, 5f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ACancelledResurrectionLeavesTheCorpse()
    {
        mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter eaten = PlaceMeatsack(new Vector3(0f, 0f, 20f));
        BaseCharacter pastCap = PlaceMeatsack(new Vector3(10f, 0f, 20f));
        EngineHost.Step(3);
        bool rose = false;
        eaten.GetComponent<Meatsack>().ZombifyHappened += z => rose = true;
        pastCap.GetComponent<Meatsack>().ZombifyHappened += z => rose = true;
        GameObject eatenRagdoll = eaten.GetComponent<RagdollControl>().ragdoll;
        GameObject pastCapRagdoll = pastCap.GetComponent<RagdollControl>().ragdoll;

        // A hit that eats the body, as ConsumeFleshWeapon's, turns it into flesh at once.
        eaten.DoDamage(new WeaponHit(100, null, eaten, zombie) { IsCrippling = true, CancelResurrectionIfDestroyed = true });
        Assert.Empty(mission.PlayerManager.Meatsacks);

        // Past the cap of controlled units, the body dies, falls and stays for cannibalizing.
        for (int i = 0; i < BaseCharacter.MAX_CONTROLLED_UNITS; i++)
            mission.PlayerManager.AddControlledZombie(new GameObject("unit" + i).AddComponent<BaseCharacter>());
        pastCap.DoDamage(new WeaponHit(100, null, pastCap, zombie));
        Assert.Empty(mission.PlayerManager.Meatsacks);

        EngineHost.Run(5f);
        Assert.False(rose);
        // Both characters are destroyed. Their ragdolls, read before the hits, remain with a
        // RagdollMonitor, as bodies left to be eaten.
        Assert.True(eaten == null && pastCap == null);
        Assert.NotNull(eatenRagdoll.GetComponentInChildren<RagdollMonitor>());
        Assert.NotNull(pastCapRagdoll.GetComponentInChildren<RagdollMonitor>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AZombieWithOneSpawnClipPlaysItAndFinishesRising()
    {
        mission = MissionScene.BuildBase();
        Animation model = mission.ZombiePrefab.GetComponentInChildren<Animation>();
        // A 1.5 s spawn clip with a DoSpawnComplete event at 1.45 s. The test expects that event
        // to end spawning within 3 s.
        model.AddClip(MissionScene.Clip("spawn_01_unity", 1.5f, WrapMode.Once,
            MissionScene.Event(1.45f, "DoSpawnComplete")), "spawn_01_unity");
        mission.ZombiePrefab.GetComponent<ZombieAnimationSynchronizer>().spawnAnimations =
            new List<AnimationClip> { model.GetClip("spawn_01_unity") };
        BaseCharacter human = PlaceMeatsack(new Vector3(0f, 0f, 20f));
        EngineHost.Step(3);
        CombatAgent newZombie = null;
        human.GetComponent<Meatsack>().ZombifyHappened += z => newZombie = z;

        human.DoDamage(new WeaponHit(100, null, human, null));
        Assert.True(EngineHost.RunUntil(() => newZombie != null, 5f));
        Assert.True(EngineHost.RunUntil(() => !newZombie.IsSpawning(), 3f));
        Assert.Empty(EngineHost.Exceptions);
    }
}
