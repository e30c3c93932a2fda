// Job 27: object pools.
using System.Linq;
using UnityEngine;
using Xunit;

public class PoolTests : GameTest
{
    /// <summary>
    /// Builds a prefab with a particle system that does not loop and does not play on awake, plus a
    /// ParticlesControl. The 0.3 s duration and 0.2 s lifetime let an effect finish well within the
    /// 0.6 s run that follows the first hit.
    /// </summary>
    static GameObject BloodPrefab(string name)
    {
        return EngineHost.Prefab(name, go =>
        {
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            ps.duration = 0.3f;
            ps.startLifetime = 0.2f;
            ps.loop = false;
            ps.playOnAwake = false;
            go.AddComponent<ParticlesControl>();
        });
    }

    [Fact]
    public void BloodEffectsReturnToThePoolAndAreReused()
    {
        // The PoolManager is created before anything else, because the test expects the claws'
        // blood effects to appear as PooledGameObject instances.
        new GameObject("PoolManager").AddComponent<PoolManager>();
        MissionScene.Mission mission = MissionScene.BuildBase();
        MeleeWeapon claws = mission.ZombiePrefab.GetComponentInChildren<MeleeWeapon>();
        claws.bloodEffectSmall = BloodPrefab("blood_small");
        claws.bloodEffectLarge = BloodPrefab("blood_large");
        claws.attackDelay = 2f;
        mission.ZombiePrefab.GetComponent<CombatBehavior>().animAttackOnly = true;   // the clip's DoAttack event deals the blow
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 2f), false);
        human.Health = human.MaxHealth = 1000;
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;

        Assert.True(EngineHost.RunUntil(() => human.Health < 1000, 10f));
        // One extra step lets the spawned effects start playing before they are counted.
        EngineHost.Step();
        PooledGameObject[] effects = Object.FindObjectsOfType<PooledGameObject>();
        // Exactly two pooled objects exist after the first blow, matching the two blood prefabs
        // set on the claws.
        Assert.Equal(2, effects.Length);
        Assert.True(effects.All(e => e.particleSystem.isPlaying));
        EngineHost.Run(0.6f);
        // After 0.6 s each effect must still exist, so it went back to the pool rather than being
        // destroyed. It must also have stopped, with its ParticlesControl disabled.
        Assert.True(effects.All(e => e != null && !e.particleSystem.IsAlive() && !e.GetComponent<ParticlesControl>().enabled));

        // The next hit takes the same two effects from the pool and plays them again.
        int health = human.Health;
        Assert.True(EngineHost.RunUntil(() => human.Health < health, 5f));
        EngineHost.Step();
        // Ordering both arrays by instance ID and comparing them shows that the second hit reused
        // exactly the same two objects and created none.
        Assert.Equal(effects.OrderBy(e => e.GetInstanceID()), Object.FindObjectsOfType<PooledGameObject>().OrderBy(e => e.GetInstanceID()));
        Assert.True(effects.All(e => e.particleSystem.isPlaying && e.GetComponent<ParticlesControl>().enabled));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AParticleSystemWithoutAPoolIsDeletedOnRelease()
    {
        // No PoolManager exists in this test, so Release is expected to destroy the object. The
        // destroy takes effect on the next step, which is why the Unity null check comes after
        // Step.
        GameObject sparks = new GameObject("sparks", typeof(ParticleSystem));
        sparks.AddComponent<PooledParticleSystem>().Release();
        EngineHost.Step();
        Assert.True(sparks == null);
    }
}
