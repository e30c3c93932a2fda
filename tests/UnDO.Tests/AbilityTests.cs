/*
 * Exercises unit special abilities and the weapons behind them in a running mission. Each prefab
 * builder takes a stock unit prefab from MissionScene and, through Edit, adds clips with timed
 * animation events and weapon and ability components, then hands them to the unit's CombatBehavior
 * lists. Each test builds the base mission, places units, drives the player's side through Click
 * and TapButton, and advances time with EngineHost. It then checks health, layers, control state
 * and cooldowns. Edit, Click and the prefab builders are internal static so other test classes can
 * reuse them, and every test ends by requiring that EngineHost recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnDO;
using Xunit;

// Job 8: special abilities with a target pick.
public class AbilityTests : GameTest
{
    /// <summary>Changes a prefab after it was built, still outside the scene.</summary>
    internal static void Edit(GameObject prefab, Action<GameObject> edit)
    {
        // The builder lambda discards the object EngineHost.Prefab hands it and applies the edit
        // to the prefab passed in, so the changes land on the caller's prefab.
        EngineHost.Prefab(prefab.name + "_edit", _ => edit(prefab));
    }

    /// <summary>Clicks with the mouse where a world point shows on screen, as the player would.</summary>
    internal static void Click(Vector3 world, int button = 0)
    {
        // The world point is projected through Camera.main, so a main camera must exist; callers
        // add Vector3.up when clicking a standing unit.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        EngineHost.PressMouse(button);
        // A step between press and release gives one frame with the button down; the last step
        // lets the release be processed before the caller asserts, so a click always spans two
        // frames.
        EngineHost.Step();
        EngineHost.ReleaseMouse(button);
        EngineHost.Step();
    }

    /// <summary>
    /// The brain zombie: a ranged eyeball attack from its Eye, a mind control weapon and the mind
    /// control ability; its ranged clip fires the eyeball attack through an animation event.
    /// </summary>
    internal static GameObject BrainZombiePrefab()
    {
        // The edit below removes this stock prefab's claws and gives it the eyeball and mind
        // control weapons instead.
        GameObject prefab = MissionScene.UnitPrefab("brainzombie_unit", true, 400, 20);
        Edit(prefab, root =>
        {
            root.GetComponent<UnitProfile>().type = UnitProfile.UnitType.BrainZombie;
            Animation animation = root.GetComponentInChildren<Animation>();
            // Within the 1 s clip, DoEyeballAttack fires at 0.5 s and DoPlayIdleCombat at 0.95 s,
            // just before the clip ends.
            animation.AddClip(MissionScene.Clip("attack_ranged_01_unity", 1f, WrapMode.Once,
                MissionScene.Event(0.5f, "DoEyeballAttack"), MissionScene.Event(0.95f, "DoPlayIdleCombat")),
                "attack_ranged_01_unity");
            // The Eye child sits 2.5 above the model's origin; EyeballHurtsFromAModelWithoutAnEye
            // removes it again.
            MissionScene.Child(animation.gameObject, "Eye").transform.localPosition = new Vector3(0f, 2.5f, 0f);
            GameObject holder = root.transform.Find("weapons").gameObject;
            // Find must succeed here: the stock prefab needs a "claws" child under "weapons", or
            // .gameObject throws.
            UnityEngine.Object.DestroyImmediate(holder.transform.Find("claws").gameObject);
            BrainEyeballWeapon eyeball = MissionScene.Child(holder, "eyeball").AddComponent<BrainEyeballWeapon>();
            eyeball.range = 8f;
            eyeball.orbOriginEffect = MissionScene.EffectPrefab("orb_origin").gameObject;
            eyeball.orbDestinationEffect = MissionScene.EffectPrefab("orb_destination").gameObject;
            MindControlWeapon mind = MissionScene.Child(holder, "mind_control").AddComponent<MindControlWeapon>();
            mind.range = 8f;
            // Both weapons reach 8, and control lasts 5 s, half the ability's 10 s cooldown, so
            // the cooldown is still running while the human is controlled.
            mind.duration = 5f;
            MindControlAbility ability = MissionScene.Child(holder, "mind_control_ability").AddComponent<MindControlAbility>();
            ability.cooldownTime = 10f;
            CombatBehavior combat = root.GetComponent<CombatBehavior>();
            // The list is replaced rather than extended, with the eyeball first.
            combat.weapons = new List<BaseWeapon> { eyeball, mind };
            combat.specialAbilities = new List<SpecialAbility> { ability };
            combat.animAttackOnly = true;
        });
        return prefab;
    }

    /// <summary>
    /// The human starts sqrt(2² + 12²) ≈ 12.2 away, beyond the 8 range of both weapons, and must
    /// still come under control within 10 s of the pick.
    /// </summary>
    [Fact]
    public void BrainZombieMindControlsTheHumanThePlayerPicks()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter brain = MissionScene.Place(BrainZombiePrefab(), Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(2f, 0f, -12f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        RtsPlayerManager manager = mission.PlayerManager;
        // Three frames let the placed units start before any input.
        EngineHost.Step(3);

        Click(brain.transform.position + Vector3.up);
        Assert.True(brain.IsSelected());
        TapButton("Power Attack");
        // The ability waits for a target, so the controls stay in WaitForSelect until the next
        // click.
        Assert.Equal(RtsControls.RtsState.WaitForSelect, manager.GetRtsControls().State);

        Click(human.transform.position + Vector3.up);
        // The pick returns the controls to Default at once, though the control itself may begin
        // later.
        Assert.Equal(RtsControls.RtsState.Default, manager.GetRtsControls().State);
        Assert.True(EngineHost.RunUntil(() => manager.GetControlledZombies().Contains(human), 10f));
        Assert.Equal(MissionScene.LayerZombies, human.gameObject.layer);
        // Once the human is controlled, the ability must already be in its 10 s cooldown.
        Assert.False(brain.CombatBehavior.GetSpecialAbility().IsReady());

        // mind.duration is 5 s, so 6 s covers the end of control plus slack; the human must then
        // be back on the human layer.
        Assert.True(EngineHost.RunUntil(() => !manager.GetControlledZombies().Contains(human), 6f));
        Assert.Equal(MissionScene.LayerHumans, human.gameObject.layer);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EyeballHurtsFromAModelWithoutAnEye()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject prefab = BrainZombiePrefab();
        // Edit runs on the already edited prefab, so this deletion comes after BrainZombiePrefab
        // added the Eye.
        Edit(prefab, root => UnityEngine.Object.DestroyImmediate(
            root.GetComponentInChildren<Animation>().transform.Find("Eye").gameObject));
        MissionScene.Place(prefab, Vector3.zero, true);
        // The human stands 6 away, inside the eyeball's range of 8.
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 6f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;

        // Damage within 5 s and no exception show that the eyeball attack still lands when the
        // model has no Eye.
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 5f));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// A human whose ragdoll lies ready under it, so that a crippling death leaves a flesh remnant
    /// on its hips.
    /// </summary>
    internal static void AddRagdoll(GameObject humanPrefab)
    {
        Edit(humanPrefab, root =>
        {
            GameObject ragdoll = MissionScene.Child(root, "ragdoll");
            GameObject hips = MissionScene.Child(ragdoll, "Hips");
            hips.transform.localPosition = new Vector3(0f, 1f, 0f);
            hips.AddComponent<SphereCollider>().radius = 0.2f;
            hips.AddComponent<Rigidbody>();
            // RagdollControl on the root points at the ragdoll child, whose Hips sit 1 above the
            // root with a 0.2 sphere collider and a rigidbody.
            root.AddComponent<RagdollControl>().ragdoll = ragdoll;
        });
    }

    /// <summary>
    /// The grunt zombie: claws first, then the flesh-eating bite of its consume flesh ability,
    /// which waits for a target pick (a passive ability).
    /// </summary>
    internal static GameObject CannibalPrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("zombie_unit", true, 100, 25);
        Edit(prefab, root =>
        {
            Animation animation = root.GetComponentInChildren<Animation>();
            // A 1 s clip with DoAttack at 0.5 s; it is the only entry in feastAnimations.
            AnimationClip feast = MissionScene.Clip("feast_01_unity", 1f, WrapMode.Once,
                MissionScene.Event(0.5f, "DoAttack"), MissionScene.Event(0.95f, "DoPlayIdleCombat"));
            animation.AddClip(feast, feast.name);
            root.GetComponent<ZombieAnimationSynchronizer>().feastAnimations = new List<AnimationClip> { feast };
            GameObject holder = root.transform.Find("weapons").gameObject;
            ConsumeFleshWeapon bite = MissionScene.Child(holder, "consume_flesh").AddComponent<ConsumeFleshWeapon>();
            bite.range = 1.5f;
            bite.attackDelay = 1f;
            // A bite of 100 at range 1.5 with a 1 s delay.
            bite.damage = 100;
            bite.bloodEffectExplode = MissionScene.EffectPrefab("blood_explode");
            ConsumeFleshAbility ability = MissionScene.Child(holder, "consume_flesh_ability").AddComponent<ConsumeFleshAbility>();
            ability.isPassive = true;
            CombatBehavior combat = root.GetComponent<CombatBehavior>();
            // Add rather than replace keeps the stock claws at the front of the weapons list.
            combat.weapons.Add(bite);
            combat.specialAbilities = new List<SpecialAbility> { ability };
        });
        return prefab;
    }

    [Fact]
    public void PickedFleshIsMarkedOnTheGroundAndEaten()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // The ragdoll goes onto the human prefab before the human is placed, so the placed clone
        // carries it.
        AddRagdoll(mission.HumanPrefab);
        BaseCharacter zombie = MissionScene.Place(CannibalPrefab(), Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(1f, 0f, -6f), false);
        EngineHost.Step(3);
        // A crippling hit of 1000 from no attacker; one Step later the flesh remnant must exist.
        human.DoDamage(new WeaponHit(1000, null, human, null) { IsCrippling = true });
        EngineHost.Step();
        // The remnant is found by name: the placed clone's name with "_flesh" appended, so this
        // depends on the human prefab being named civilian_unit.
        BaseCharacter flesh = GameObject.Find("civilian_unit(Clone)_flesh").GetComponent<BaseCharacter>();
        RtsPlayerManager manager = mission.PlayerManager;

        Click(zombie.transform.position + Vector3.up);
        TapButton("Power Attack");
        Assert.Equal(RtsControls.RtsState.WaitForSelect, manager.GetRtsControls().State);
        // Two frames after the tap give the target marker time to appear on the flesh.
        EngineHost.Step(2);
        GroundedTransform grounded = flesh.GetComponentInChildren<GroundedTransform>();
        ParticleSystem marker = grounded.GetComponentInChildren<ParticleSystem>();
        Assert.NotNull(marker);
        // The marker sits at ground height (|y| < 0.01), though the hips the flesh lies on start 1
        // above the root.
        Assert.True(Mathf.Abs(marker.transform.position.y) < 0.01f);

        // Flesh is clicked at its own position, without the Vector3.up offset used for standing
        // units.
        Click(flesh.transform.position);
        // Picking the flesh turns its GroundedTransform off straight away.
        Assert.False(grounded.enabled);
        // Success means the player's flesh count rose within 10 s and the remnant lost health to
        // the bite.
        Assert.True(EngineHost.RunUntil(() => manager.getFlesh() > 0, 10f));
        Assert.True(flesh.Health < flesh.MaxHealth);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// The tank zombie: heavy fists and the power smash, whose clip sets off the explosive it
    /// carries through an animation event.
    /// </summary>
    internal static GameObject TankZombiePrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("tankzombie_unit", true, 600, 40);
        Edit(prefab, root =>
        {
            root.GetComponent<UnitProfile>().type = UnitProfile.UnitType.TankZombie;
            Animation animation = root.GetComponentInChildren<Animation>();
            // A 1.2 s clip: DoSpecialAbility at 0.6 s, DoPlayIdleCombat at 1.15 s.
            AnimationClip smash = MissionScene.Clip("smash_unity", 1.2f, WrapMode.Once,
                MissionScene.Event(0.6f, "DoSpecialAbility"), MissionScene.Event(1.15f, "DoPlayIdleCombat"));
            animation.AddClip(smash, smash.name);
            GameObject holder = root.transform.Find("weapons").gameObject;
            PowerSmash ability = MissionScene.Child(holder, "power_smash").AddComponent<PowerSmash>();
            ability.smashAnim = smash;
            ability.duration = 1f;
            ability.cooldownTime = 5f;
            Explosive explosive = MissionScene.Child(ability.gameObject, "smash_explosive").AddComponent<Explosive>();
            explosive.countdown = -1f;
            // Kept after detonation so the same explosive child can go off on the next smash.
            explosive.destroyOnDetonate = false;
            explosive.blastRadius = 4f;
            explosive.damage = 30;
            // Only the human layer is in the mask, so the tank inside its own 4 radius takes no
            // damage, which the test checks.
            explosive.layerMask = 1 << MissionScene.LayerHumans;
            explosive.explosionEffectPrefab = MissionScene.EffectPrefab("smash_effect");
            ability.explosive = explosive;
            // Only specialAbilities is replaced; the stock weapons stay.
            root.GetComponent<CombatBehavior>().specialAbilities = new List<SpecialAbility> { ability };
        });
        return prefab;
    }

    [Fact]
    public void TankSmashHitsTheHumansAroundOnItsAnimationEvent()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter tank = MissionScene.Place(TankZombiePrefab(), Vector3.zero, true);
        // The near human, 3 away, is inside the blast radius of 4; the far one, sqrt(8² + 8²) ≈
        // 11.3 away, is outside it.
        BaseCharacter near = MissionScene.Place(mission.HumanPrefab, new Vector3(3f, 0f, 0f), false);
        BaseCharacter far = MissionScene.Place(mission.HumanPrefab, new Vector3(-8f, 0f, -8f), false);
        near.CombatAgent.aggro = far.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        tank.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(3);

        Click(tank.transform.position + Vector3.up);
        TapButton("Power Attack");
        SpecialAbility smash = tank.CombatBehavior.GetSpecialAbility();
        // The smash is active at once, but no one is hurt yet because the damage waits for the 0.6
        // s event.
        Assert.True(smash.IsActive());
        Assert.Equal(near.MaxHealth, near.Health);
        // One second passes the 0.6 s event, so the near human loses exactly the explosive's 30.
        EngineHost.Run(1f);
        Assert.Equal(near.MaxHealth - 30, near.Health);
        Assert.Equal(far.MaxHealth, far.Health);
        Assert.Equal(tank.MaxHealth, tank.Health);

        // A second tap during the 5 s cooldown must not smash again.
        TapButton("Power Attack");
        Assert.Equal(near.MaxHealth - 30, near.Health);
        // The 5 s cooldown must end within 7 s.
        Assert.True(EngineHost.RunUntil(() => smash.IsReady(), 7f));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>A zombie whose claws are a grapple that rushes from 4 away and strikes at 1.5.</summary>
    internal static GameObject GrapplerPrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("grappler_unit", true, 100, 25);
        Edit(prefab, root =>
        {
            GameObject claws = root.GetComponentInChildren<MeleeWeapon>().gameObject;
            // The MeleeWeapon is destroyed before the grapple is added to the same child, and the
            // weapons list is then reset to hold only the grapple.
            UnityEngine.Object.DestroyImmediate(claws.GetComponent<MeleeWeapon>());
            GrappleWeapon grapple = claws.AddComponent<GrappleWeapon>();
            grapple.damage = 25;
            grapple.range = 1.5f;
            grapple.rushRange = 4f;
            root.GetComponent<CombatBehavior>().weapons = new List<BaseWeapon> { grapple };
        });
        return prefab;
    }

    [Fact]
    public void GrappleRushesAtItsEnemyOnceCloseAndSlowsInReach()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter grappler = MissionScene.Place(GrapplerPrefab(), Vector3.zero, true);
        // The human starts 10 away, so the grappler must first close in at run speed.
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 10f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        NavMeshAgent agent = grappler.CombatAgent.PathBehavior.NavAgent;
        float runSpeed = grappler.CombatAgent.PathBehavior.runSpeed;

        Assert.True(EngineHost.RunUntil(() => grappler.CombatBehavior.GetEnemy() == human, 1f));
        // Right after the enemy is chosen, the agent still moves at run speed.
        Assert.Equal(runSpeed, agent.speed);
        // The speed rises above run speed when the rush starts; at that moment the distance must
        // lie between the strike range of 1.5 and the rush range of 4 plus 0.2 slack.
        Assert.True(EngineHost.RunUntil(() => agent.speed > runSpeed, 5f));
        Assert.InRange(Vector3.Distance(grappler.transform.position, human.transform.position), 1.5f, 4.2f);
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 5f));
        // After the hit, the speed must drop back to exactly run speed within 2.2 s.
        Assert.True(EngineHost.RunUntil(() => agent.speed == runSpeed, 2.2f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GrappleRetargetedBeforeItsRushGoesBackToRunSpeed()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter grappler = MissionScene.Place(GrapplerPrefab(), Vector3.zero, true);
        BaseCharacter first = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 10f), false);
        BaseCharacter second = MissionScene.Place(mission.HumanPrefab, new Vector3(2f, 0f, 10f), false);
        first.CombatAgent.aggro = second.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        NavMeshAgent agent = grappler.CombatAgent.PathBehavior.NavAgent;
        float runSpeed = grappler.CombatAgent.PathBehavior.runSpeed;

        EngineHost.Step(3);
        grappler.CombatBehavior.SetEnemy(first);
        EngineHost.Run(0.5f);
        // The enemy switches to the second human, 2 to the side of the first, after 0.5 s of
        // chasing the first.
        grappler.CombatBehavior.SetEnemy(second);
        Assert.True(EngineHost.RunUntil(() => agent.speed > runSpeed, 5f));
        // One rush at the second human still happens; the speed returns to run speed within 2.5 s
        // and is still there a second later, so the switch leaves no rush speed behind.
        Assert.True(EngineHost.RunUntil(() => agent.speed == runSpeed, 2.5f));
        EngineHost.Run(1f);
        Assert.Equal(runSpeed, agent.speed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TeleportGoesOnlyWithinItsDistance()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // The teleport ability is added to the mission's zombie prefab with its default settings,
        // before the zombie is placed.
        Edit(mission.ZombiePrefab, root =>
        {
            TeleportAbility teleport = MissionScene.Child(root.transform.Find("weapons").gameObject, "teleport").AddComponent<TeleportAbility>();
            root.GetComponent<CombatBehavior>().specialAbilities = new List<SpecialAbility> { teleport };
        });
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        EngineHost.Step(3);
        RtsControls controls = mission.PlayerManager.GetRtsControls();

        Click(zombie.transform.position + Vector3.up);
        TapButton("Power Attack");
        Assert.Equal(RtsControls.RtsState.WaitForSelect, controls.State);
        // A pick 15 away is refused: the controls keep waiting for a target, and the zombie stays
        // near the origin.
        Click(new Vector3(0f, 0f, 15f));
        Assert.Equal(RtsControls.RtsState.WaitForSelect, controls.State);
        Assert.True(zombie.transform.position.z < 1f);

        // A pick 8 away is accepted: the controls return to Default and the zombie moves beyond z
        // = 7, so the allowed distance lies between 8 and 15.
        Click(new Vector3(0f, 0f, 8f));
        Assert.Equal(RtsControls.RtsState.Default, controls.State);
        Assert.True(zombie.transform.position.z > 7f);
        Assert.Empty(EngineHost.Exceptions);
    }
}
