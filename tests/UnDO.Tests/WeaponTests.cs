/*
 * Exercises each weapon type against placed units: a melee claw, a ranged gun with ammo and
 * reloads, a launcher whose projectile leaves a damaging area, splash damage, and an energy beam.
 * Armed builds a unit prefab with one configured weapon that fires without waiting for an
 * animation event. Target places a zombie that records every hit and its Time.time through
 * DamageEvent. Each test runs the engine until the expected hits arrive, then checks health, ammo
 * and effects, and ends with no caught exceptions.
 */
using System.Collections.Generic;
using UnDO;
using UnityEngine;
using Xunit;

// Job 2: weapons and damage.
public class WeaponTests : GameTest
{
    static GameObject Effect(string name)
    {
        GameObject effect = MissionScene.EffectPrefab(name).gameObject;
        effect.AddComponent<DestroyParticlesAfterTime>();
        return effect;
    }

    /// <summary>A unit prefab whose one weapon is a T under "weapons", fired at once (no clip event).</summary>
    static T Armed<T>(string name) where T : BaseWeapon
    {
        GameObject prefab = MissionScene.UnitPrefab(name, false, 100, 0);
        T weapon = MissionScene.Child(prefab.transform.Find("weapons").gameObject, "gun").AddComponent<T>();
        // Critical and stun chances of zero keep every hit at its plain damage, so the tests can
        // compare exact health values.
        weapon.criticalHitPercentage = 0f;
        weapon.stunPercentage = 0f;
        CombatBehavior combat = prefab.GetComponent<CombatBehavior>();
        combat.weapons = new List<BaseWeapon> { weapon };
        combat.animAttackOnly = false;
        return weapon;
    }

    static BaseCharacter Target(MissionScene.Mission mission, List<WeaponHit> hits, List<float> times)
    {
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        zombie.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        // Hits and times are appended together, so times[i] is the Time.time of hits[i].
        zombie.DamageEvent += (target, hit) => { hits.Add(hit); times.Add(Time.time); };
        return zombie;
    }

    [Fact]
    public void AClawSwingTakesTheWeaponsDamageFromTheTarget()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 1.5f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        WeaponHit first = null;
        // The ?? keeps the first hit, so later swings do not overwrite it.
        human.DamageEvent += (target, hit) => first = first ?? hit;
        BaseCharacter attacked = null;
        zombie.CombatBehavior.AttackHappened += target => attacked = target;

        Assert.True(EngineHost.RunUntil(() => first != null, 3f));
        Assert.Equal(25, first.Damage);
        Assert.Same(zombie, first.Attacker);
        Assert.Same(zombie.CombatBehavior.GetActiveWeapon(), first.Weapon);
        // The human starts at 60 health, and one 25-point swing leaves 35.
        Assert.Equal(60 - 25, human.Health);
        Assert.Same(human, attacked);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RangedWeaponUsesAmmoAndReloadsWhenItsClipIsEmpty()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        RangedWeapon gun = Armed<RangedWeapon>("soldier_unit");
        gun.damage = 10;
        gun.range = 8f;
        gun.attackDelay = 0.3f;
        // Ammo 4 with a clip of 2 means two clips of two shots. After two hits, ammo reads 2 and
        // the clip 0. A reload of at least 1.5 s follows, two more hits bring ammo to 0, and the
        // zombie ends at 100 - 4 × 10 = 60.
        gun.ammo = 4;
        gun.clipSize = 2;
        gun.reloadTime = 1.5f;
        gun.muzzleFlash = gun.transform;
        gun.layerMask = 1 << MissionScene.LayerBlocking;
        gun.tracerEffect = Effect("tracer");
        gun.hitEffect = gun.hitEffectCritical = Effect("blood");
        List<WeaponHit> hits = new List<WeaponHit>();
        List<float> times = new List<float>();
        BaseCharacter zombie = Target(mission, hits, times);
        GameObject hedge = new GameObject("hedge");   // in the line of fire, on the layer shots pass
        hedge.layer = MissionScene.LayerIgnoreBullets;
        hedge.AddComponent<BoxCollider>().center = new Vector3(0f, 0f, 3f);
        // At z = 6 the soldier is within the gun's 8-unit range of the zombie at the origin, with
        // the hedge at z = 3 between them.
        BaseCharacter soldier = MissionScene.Place(gun.transform.root.gameObject, new Vector3(0f, 0f, 6f), false);
        BaseWeapon soldierGun = soldier.CombatBehavior.GetActiveWeapon();

        Assert.True(EngineHost.RunUntil(() => hits.Count == 2, 3f));
        Assert.Equal(2, soldierGun.ammo);
        Assert.Equal(0, soldierGun.ClipRemaining);
        Assert.True(EngineHost.RunUntil(() => soldierGun.IsReloading(), 1f));
        Assert.True(EngineHost.RunUntil(() => hits.Count == 4, 4f));
        // The gap between the second and third hits spans the reload.
        Assert.True(times[2] - times[1] >= 1.5f);
        Assert.Equal(0, soldierGun.ammo);
        Assert.Equal(100 - 4 * 10, zombie.Health);
        EngineHost.Run(2f);
        // Two more seconds with no new hit show that the empty gun stops firing.
        Assert.Equal(4, hits.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(5f)]
    public void LaunchedProjectileLeavesAnAreaThatHurtsWhatItReaches(float roof)
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // The baked nav mesh lies a little above the ground's collider.
        GameObject.Find("ground").GetComponent<BoxCollider>().center = new Vector3(0f, -0.55f, 0f);
        GameObject area = EngineHost.Prefab("acid_pool", go =>
        {
            AreaAffect affect = go.AddComponent<AreaAffect>();
            affect.explodeOnStart = true;
            // Expected hits: a 20-point blast, then damagePerSecond 8 over pollFrequency 2 gives 4
            // per poll. The 1-second duration allows two polls, so the zombie ends at 100 - 20 - 2
            // × 4 = 72 and the area is gone.
            affect.blastDamage = 20;
            affect.damagePerSecond = 8;
            affect.pollFrequency = 2;
            affect.duration = 1f;
            // Only objects on the zombies layer are affected.
            affect.layerMask = 1 << MissionScene.LayerZombies;
        });
        LauncherWeapon launcher = Armed<LauncherWeapon>("grenadier_unit");
        // Transform.Find returns null if this bone path is absent, and setting localPosition would
        // then throw.
        launcher.transform.root.Find("grenadier_unit_lod0/Hips/Spine2/RightHand").localPosition = new Vector3(0f, 1.6f, 0.7f);
        launcher.projectileTemplate = EngineHost.Prefab("grenade", go =>
        {
            go.AddComponent<SphereCollider>().radius = 0.1f;
            go.AddComponent<Rigidbody>();
            go.AddComponent<Projectile>().collisionPrefab = area;
        }).transform;
        launcher.projectileAngle = 45f;
        // One round of ammo means one projectile, so the blast and the area give the only hits.
        launcher.ammo = 1;
        List<WeaponHit> hits = new List<WeaponHit>();
        List<float> times = new List<float>();
        BaseCharacter zombie = Target(mission, hits, times);
        BaseCharacter grenadier = MissionScene.Place(launcher.transform.root.gameObject, new Vector3(0f, roof, 8f), false);

        Assert.True(EngineHost.RunUntil(() => hits.Count == 1, 4f));
        Assert.Equal(20, hits[0].Damage);
        // The blast hit is crippling and is credited to the grenadier.
        Assert.True(hits[0].IsCrippling);
        Assert.Same(grenadier, hits[0].Attacker);
        EngineHost.Run(2f);
        Assert.Null(Object.FindObjectOfType<AreaAffect>());
        Assert.Equal(3, hits.Count);
        Assert.All(hits.GetRange(1, 2), hit => Assert.Equal(4, hit.Damage));
        Assert.Equal(100 - 20 - 2 * 4, zombie.Health);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SplashDamageSparesTheTargetToIgnoreAndPlaysItsEffect()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter spared = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter hurt = MissionScene.Place(mission.ZombiePrefab, new Vector3(1f, 0f, 0f), true);
        SplashDamage splash = new GameObject("splash").AddComponent<SplashDamage>();
        ParticleSystem effect = splash.gameObject.AddComponent<ParticleSystem>();
        splash.layerMask = 1 << MissionScene.LayerZombies;
        splash.radius = 3f;
        splash.damage = 30f;
        // One step lets the splash and both zombies finish starting up before DoDamage.
        EngineHost.Step();

        // The unit passed first is left out; hurt stands 1 unit from the centre, inside the radius
        // of 3, and takes the full 30.
        splash.DoDamage(spared, Vector3.zero);
        EngineHost.Step();
        Assert.Equal(100, spared.Health);
        Assert.Equal(100 - 30, hurt.Health);
        Assert.True(effect != null && effect.isPlaying);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EnergyBeamRunsFromTheFirstAttackUntilTheTargetDies()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        EnergyWeapon beam = Armed<EnergyWeapon>("psychic_unit");
        beam.damage = 50;
        beam.range = 8f;
        beam.attackDelay = 0.5f;
        List<WeaponHit> hits = new List<WeaponHit>();
        List<float> times = new List<float>();
        BaseCharacter zombie = Target(mission, hits, times);
        EnergyEffect effect = MissionScene.Place(beam.transform.root.gameObject, new Vector3(0f, 0f, 6f), false)
            .CombatBehavior.GetActiveWeapon().GetComponent<EnergyEffect>();

        Assert.True(EngineHost.RunUntil(() => hits.Count == 1, 3f));
        // After the first hit, the effect is active on the zombie and drawn with two line
        // renderers.
        Assert.True(effect.IsActive);
        Assert.Same(zombie.transform, effect.target);
        Assert.Equal(2, Object.FindObjectsOfType<LineRenderer>().Length);
        Assert.True(EngineHost.RunUntil(() => !zombie.IsAlive, 3f));
        // One more Step after the death lets the effect shut off and its line renderers go.
        EngineHost.Step();
        Assert.False(effect.IsActive);
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Assert.Empty(EngineHost.Exceptions);
    }
}
