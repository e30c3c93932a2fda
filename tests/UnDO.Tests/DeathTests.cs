/*
 * Tests damage, stun and death of units, and what a body leaves behind. Ragdoll builds the bone
 * set that RagdollControl needs on a unit prefab. Each test places a zombie and a human from
 * MissionScene's base and hits a unit through DoDamage with WeaponHit values. It then steps
 * EngineHost until the death animation, the ragdoll and the flesh remains have done their work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnDO;
using Xunit;

// Job 3: damage, stun, death and remains.
public static class Ragdoll
{
    /// <summary>
    /// What a unit prefab with a ragdoll holds: a "ragdoll" child, off while the unit lives, whose
    /// bones carry the model's bone names with a Rigidbody and a collider each, and a RagdollControl
    /// that names it and its hips. The model's bones stand as the ragdoll's do.
    /// </summary>
    public static void AddTo(GameObject prefab)
    {
        // The model's own bones are posed first, so that they stand as the ragdoll's bones will
        // after the second Stand call.
        Stand(prefab.GetComponentInChildren<Animation>().transform.Find("Hips"));
        GameObject ragdoll = MissionScene.Child(prefab, "ragdoll");
        ragdoll.layer = MissionScene.LayerIgnoreBullets;
        GameObject hips = MissionScene.Child(ragdoll, "Hips");
        // Builds Hips, Hips/Spine2/RightHand and Hips/LeftHand, the same paths Stand sets, so
        // Stand finds every bone it needs under this ragdoll.
        MissionScene.Child(MissionScene.Child(hips, "Spine2"), "RightHand");
        MissionScene.Child(hips, "LeftHand");
        Stand(hips.transform);
        // GetComponentsInChildren includes hips itself, so every bone, hips included, gets a
        // Rigidbody and a sphere collider of radius 0.1.
        foreach (Transform bone in hips.GetComponentsInChildren<Transform>())
        {
            bone.gameObject.AddComponent<Rigidbody>();
            bone.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
        }
        RagdollControl control = prefab.AddComponent<RagdollControl>();
        control.ragdoll = ragdoll;
        control.hips = hips.transform;
    }

    /// <summary>Places a unit model's bones (as MissionScene names them) at a standing pose.</summary>
    public static void Stand(Transform hips)
    {
        hips.localPosition = new Vector3(0f, 1f, 0f);
        hips.Find("Spine2").localPosition = new Vector3(0f, 0.5f, 0f);
        hips.Find("Spine2/RightHand").localPosition = new Vector3(0.4f, 0.2f, 0f);
        hips.Find("LeftHand").localPosition = new Vector3(-0.4f, 0.3f, 0f);
    }
}

public class DeathTests : GameTest
{
    [Fact]
    public void AFatalHitKillsTheHumanLeavesFleshRemainsAndAwardsFlesh()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        Ragdoll.AddTo(mission.HumanPrefab);
        FleshReward reward = mission.HumanPrefab.AddComponent<FleshReward>();
        // With a range of 20 to 21 and a chance of 1, the award is expected to be exactly 20,
        // which the flesh assertion below checks.
        reward.fleshRewardMin = 20;
        reward.fleshRewardMax = 21;
        reward.percentChance = 1f;
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 20f), false);
        // IgnoreSensor keeps the human from reacting, so only the two direct hits below change its
        // health.
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(3);
        List<string> events = new List<string>();
        human.DamageEvent += (c, h) => events.Add("damage " + c.Health);
        human.DeathEvent += (c, h) => events.Add("death");
        mission.PlayerManager.UnitRemoved += go => events.Add("removed " + go.name);
        Assert.Contains(human, mission.PlayerManager.Units);

        // The first hit of 25 leaves 35, so the human starts at 60. The second hit of 50
        // overshoots, and health is reported as 0, not as a negative number.
        human.DoDamage(new WeaponHit(25, null, human, zombie));
        human.DoDamage(new WeaponHit(50, null, human, zombie));

        // Order matters here: both damage events fire before death, and the unit leaves the
        // player's list last.
        Assert.Equal(new[] { "damage 35", "damage 0", "death", "removed " + human.name }, events);
        Assert.DoesNotContain(human, mission.PlayerManager.Units);
        Assert.Equal(20, mission.PlayerManager.getFlesh());

        // The death animation ends, the ragdoll takes over and the body becomes flesh remains.
        RagdollControl control = human.GetComponent<RagdollControl>();
        GameObject ragdoll = control.ragdoll;
        // The destroyed human compares equal to null through Unity's overloaded equality, which is
        // what the wait polls.
        Assert.True(EngineHost.RunUntil(() => human == null, 3f));
        Assert.True(ragdoll.activeInHierarchy);
        // The ragdoll must be unparented so that it outlives the destroyed unit it came from.
        Assert.Null(ragdoll.transform.parent);
        RagdollMonitor monitor = ragdoll.GetComponentInChildren<RagdollMonitor>();
        Assert.Equal(LayerMask.NameToLayer("Flesh"), monitor.gameObject.layer);
        BaseCharacter flesh = monitor.GetComponent<BaseCharacter>();
        // The remains get their own health of 30, separate from the dead unit's health.
        Assert.Equal(30, flesh.Health);

        // The bones fall and come to rest, then freeze.
        Assert.True(EngineHost.RunUntil(() => monitor.isSleeping, 10f));
        foreach (Rigidbody body in ragdoll.GetComponentsInChildren<Rigidbody>())
            Assert.True(body.isKinematic);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AStunStopsTheUnitUntilItEnds()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 10f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        // The zombie first has to be walking toward the human, past z 2, so that the stop is
        // visible.
        Assert.True(EngineHost.RunUntil(() => zombie.transform.position.z > 2f, 5f));

        zombie.DoDamage(new WeaponHit(10, null, zombie, human) { StunSeconds = 1f });
        EngineHost.Step();
        Vector3 stunnedAt = zombie.transform.position;
        // 0.9 s is still inside the 1 s stun, so the zombie must not have moved since the frame of
        // the hit.
        EngineHost.Run(0.9f);
        Assert.True(zombie.CombatAgent.isStunned);
        Assert.Equal(stunnedAt, zombie.transform.position);

        // Once the stun ends, the zombie reaches the human and damages it. By then the stunned
        // flag must be clear.
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 5f));
        Assert.False(zombie.CombatAgent.isStunned);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ACripplingBlowLeavesFleshAtOnceWhoseRemainsFeedTheEater()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        Ragdoll.AddTo(mission.HumanPrefab);
        // The death effect is a particle prefab that removes itself after 0.5 s.
        mission.HumanPrefab.GetComponent<BaseCharacter>().deathEffect = EngineHost.Prefab("blood", go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<DestroyParticlesAfterTime>().DestroyTime = 0.5f;
        });
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 20f), false);
        EngineHost.Step(3);
        // Lowering the zombie to 50 leaves room to show the healing it gets from eating.
        zombie.Health = 50;
        GameObject ragdoll = human.GetComponent<RagdollControl>().ragdoll;

        // A crippling blow removes the human within one step, without waiting for a death
        // animation, and spawns the blood effect at once.
        human.DoDamage(new WeaponHit(100, null, human, zombie) { IsCrippling = true });
        EngineHost.Step();
        Assert.True(human == null);
        Assert.True(ragdoll.activeInHierarchy);
        Assert.NotNull(GameObject.Find("blood(Clone)"));
        // 0.6 s passes the effect's 0.5 s lifetime, so the clone must be gone.
        EngineHost.Run(0.6f);
        Assert.Null(GameObject.Find("blood(Clone)"));

        // Eating the remains: hits on the flesh pass to the ragdoll, which pays the eater's player
        // the flesh it loses and heals the eater; the eaten ragdoll goes.
        BaseCharacter flesh = ragdoll.GetComponentInChildren<RagdollMonitor>().GetComponent<BaseCharacter>();
        // The remains hold 30 flesh. The first 20 damage pays 20 flesh and heals the zombie from
        // 50 to 70. The second 20 finds only 10 left, so flesh rises to 30 and health to 80.
        flesh.DoDamage(new WeaponHit(20, null, flesh, zombie));
        Assert.Equal(20, mission.PlayerManager.getFlesh());
        Assert.Equal(70, zombie.Health);
        flesh.DoDamage(new WeaponHit(20, null, flesh, zombie));
        Assert.Equal(30, mission.PlayerManager.getFlesh());
        Assert.Equal(80, zombie.Health);
        // The emptied ragdoll is destroyed on the next step, not during the hit.
        EngineHost.Step();
        Assert.True(ragdoll == null);
        Assert.Empty(EngineHost.Exceptions);
    }
}
