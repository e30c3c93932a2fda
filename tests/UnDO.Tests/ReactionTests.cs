/*
 * Tests how humans react to a zombie according to their aggro level: fleeing to a hint, cowering,
 * taking interest, a trigger zone that shortens their sensing range, shared attack points, and
 * flesh sensing that breaks a script. The constructor builds the base mission; Human then places a
 * zombie at the origin with sensing ignored and a human 8 m away. Human stores that zombie in a
 * field the tests read afterwards, so it must be called before zombie is used. Changes made to
 * mission.HumanPrefab, such as added components or clips, carry over to every human placed after
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnDO;
using Xunit;

// Job 5: AI reactions: flee, cower, take interest, sensing zones.
public class ReactionTests : GameTest
{
    /// <summary>
    /// Hint nodes are put on this layer, and FleeActivity's hintMask selects it as 1 &lt;&lt; 21.
    /// </summary>
    const int LayerHints = 21;

    readonly MissionScene.Mission mission;
    BaseCharacter zombie;

    /// <summary>
    /// xUnit creates a new instance for each test method, so each test gets a fresh base mission.
    /// </summary>
    public ReactionTests() { mission = MissionScene.BuildBase(); }

    /// <summary>
    /// A hint node is a trigger sphere on the hints layer at the given point.
    /// </summary>
    static HintNode Hint(Vector3 position)
    {
        GameObject hint = new GameObject("hint");
        hint.layer = LayerHints;
        hint.transform.position = position;
        hint.AddComponent<SphereCollider>().isTrigger = true;
        return hint.AddComponent<HintNode>();
    }

    /// <summary>A zombie that stands still, and a human with the given reaction 8 m from it.</summary>
    BaseCharacter Human(CombatAgent.AggroLevel aggro)
    {
        zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        zombie.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        // The aggro is set on the prefab, not the instance, so the human has its reaction from its
        // first frame. The prefab keeps this value for later placements.
        mission.HumanPrefab.GetComponent<CombatAgent>().aggro = aggro;
        return MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 8f), false);
    }

    [Fact]
    public void AFleeingHumanRunsToTheHintAwayFromTheZombie()
    {
        FleeActivity flee = mission.HumanPrefab.AddComponent<FleeActivity>();
        flee.hintMask = 1 << LayerHints;
        // The first hint at (3, 0, 4) lies on the zombie's side of the human. The one at (8, 0,
        // 20) lies away from it.
        Hint(new Vector3(3f, 0f, 4f));
        HintNode away = Hint(new Vector3(8f, 0f, 20f));
        BaseCharacter human = Human(CombatAgent.AggroLevel.Flee);

        // It runs for the hint that lies away from the zombie until it no longer senses it.
        Assert.True(EngineHost.RunUntil(() => human.transform.position.magnitude > 12f, 5f));
        Vector3 toHint = (away.transform.position - new Vector3(0f, 0f, 8f)).normalized;
        // A dot product above 0.99 means the direction travelled from the start at (0, 0, 8) is
        // within about 8° of the direction to the away hint.
        Assert.True(Vector3.Dot((human.transform.position - new Vector3(0f, 0f, 8f)).normalized, toHint) > 0.99f);
        Vector3 stop = human.transform.position;
        EngineHost.Run(1f);
        // Moving less than 1 m during another second shows the human stopped fleeing once it no
        // longer sensed the zombie.
        Assert.True(Vector3.Distance(stop, human.transform.position) < 1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Adds a looping 1 s clip of this name to the prefab's model and returns the model's copy, so
    /// the synchronizer's lists hold clips the model can play.
    /// </summary>
    static AnimationClip AddClip(GameObject prefab, string name)
    {
        Animation model = prefab.GetComponentInChildren<Animation>();
        model.AddClip(MissionScene.Clip(name, 1f, WrapMode.Loop), name);
        return model.GetClip(name);
    }

    [Fact]
    public void HumansCowerOrTakeInterestWhileTheySenseAZombie()
    {
        ZombieAnimationSynchronizer animator = mission.HumanPrefab.GetComponent<ZombieAnimationSynchronizer>();
        animator.cowerAnimations = new List<AnimationClip> { AddClip(mission.HumanPrefab, "cower_unity") };
        animator.takeInterestAnimations = new List<AnimationClip> { AddClip(mission.HumanPrefab, "look_unity") };
        BaseCharacter cowering = Human(CombatAgent.AggroLevel.Cower);
        // At z = -8 this human stands on the far side of the zombie, so looking at it means facing
        // +z. The dot check on Vector3.forward tests exactly that.
        BaseCharacter curious = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, -8f), false);
        curious.CombatAgent.aggro = CombatAgent.AggroLevel.TakeInterest;
        List<BaseCharacter> seen = null;
        // TakeInterest hands over the list of sensed enemies. A non-null list shows the event
        // fired.
        curious.CombatAgent.TakeInterest += enemies => seen = enemies;

        Assert.True(EngineHost.RunUntil(() => seen != null, 3f));
        Assert.Equal(new[] { zombie }, seen);
        Assert.True(Vector3.Dot(curious.transform.forward, Vector3.forward) > 0.99f);
        Assert.True(curious.GetComponentInChildren<Animation>().IsPlaying("look_unity"));
        Animation cowerer = cowering.GetComponentInChildren<Animation>();
        Assert.True(cowerer.IsPlaying("cower_unity"));

        // With the zombie gone, the cowering human gets up.
        zombie.DoDamage(new WeaponHit(1000, null, zombie, null));
        Assert.True(EngineHost.RunUntil(() => cowerer.IsPlaying("alert_01_unity"), 3f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASensingZoneShortensTheRangeOfWhoIsInIt()
    {
        GameObject zone = new GameObject("zone");
        // The box spans x from -2 to 2, y from 0 to 2 and z from 6 to 9, so the human at (0, 0, 8)
        // starts inside it.
        zone.transform.position = new Vector3(0f, 1f, 7.5f);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 2f, 3f);
        zone.AddComponent<Rigidbody>().isKinematic = true;
        ReduceSensorRange reduce = zone.AddComponent<ReduceSensorRange>();
        reduce.mask = 1 << MissionScene.LayerHumans;
        // Inside the zone the human senses only within 3 m. The zombie 8 m away is therefore
        // ignored, which the unchanged position after 1 s confirms.
        reduce.newSensorRange = 3f;
        mission.HumanPrefab.AddComponent<FleeActivity>();
        BaseCharacter human = Human(CombatAgent.AggroLevel.Flee);

        EngineHost.Run(1f);
        Assert.Equal(new Vector3(0f, 0f, 8f), human.transform.position);
        // Sending the zombie to z = 6 brings it 2 m from the human, within the reduced range.
        zombie.GetComponent<Commandable>().GoToPosition(new Vector3(0f, 0f, 6f));

        // It flees once the zombie comes within 3 m, and out of the zone keeps fleeing to 12 m.
        Assert.True(EngineHost.RunUntil(() => human.transform.position.z > 8.5f, 5f));
        Assert.True(EngineHost.RunUntil(() => human.transform.position.z > 17f, 5f));
        // A searchRange of 12 shows that leaving the zone undid the reduction.
        Assert.Equal(12f, human.GetComponent<SenseEnemies>().searchRange);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ZombiesShareTheAttackPointsAroundAHuman()
    {
        // Two attack points, 1 m to either side of the human, each taking a single attacker.
        GameObject points = MissionScene.Child(mission.HumanPrefab, "attack_points");
        for (int i = 0; i < 2; i++)
        {
            GameObject point = MissionScene.Child(points, "point" + i);
            point.transform.localPosition = new Vector3(i == 0 ? 1f : -1f, 0f, 0f);
            point.AddComponent<AttackPoint>().maxAttackersAtPoint = 1;
        }
        mission.HumanPrefab.GetComponent<BaseCharacter>().attackPoints = points.AddComponent<AttackPoints>();
        BaseCharacter human = Human(CombatAgent.AggroLevel.IgnoreSensor);
        BaseCharacter first = zombie;
        first.CombatAgent.aggro = CombatAgent.AggroLevel.Chase;
        BaseCharacter second = MissionScene.Place(mission.ZombiePrefab, new Vector3(-2f, 0f, 0f), true);

        Assert.True(EngineHost.RunUntil(() => first.CombatBehavior.GetAttackPoint() != null
            && second.CombatBehavior.GetAttackPoint() != null, 3f));
        Assert.NotSame(first.CombatBehavior.GetAttackPoint(), second.CombatBehavior.GetAttackPoint());
        // With both points held, GetPoint is expected to return null.
        Assert.Null(human.attackPoints.GetPoint());

        // A zombie that dies frees its point.
        AttackPoint freed = first.CombatBehavior.GetAttackPoint();
        first.DoDamage(new WeaponHit(1000, null, first, null));
        // The dead zombie's point is free again at once, without stepping the engine.
        Assert.Same(freed, human.attackPoints.GetPoint());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OnlyAHurtUnitSensesFleshAndLeavesItsScript()
    {
        // SenseFlesh is added to the prefab, so both zombies placed below carry it with a 5 m
        // range aimed at the humans layer.
        SenseFlesh senseFlesh = mission.ZombiePrefab.AddComponent<SenseFlesh>();
        senseFlesh.enemyLayers = 1 << MissionScene.LayerHumans;
        senseFlesh.searchRange = 5f;
        mission.ZombiePrefab.GetComponent<CombatAgent>().aggro = CombatAgent.AggroLevel.IgnoreSensor;
        MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 15f), false).CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        ScriptedSequence walk = new GameObject("walk").AddComponent<ScriptedSequence>();
        walk.transform.position = new Vector3(0f, 0f, 30f);
        BaseCharacter[] zombies = new BaseCharacter[2];
        for (int i = 0; i < 2; i++)
        {
            // The loop places the zombies at x = -2 and x = 2. Both walk the same sequence toward
            // z = 30, passing the human at z = 15.
            zombies[i] = MissionScene.Place(mission.ZombiePrefab, new Vector3(4f * i - 2f, 0f, 0f), false);
            SequenceBehavior sequence = zombies[i].gameObject.AddComponent<SequenceBehavior>();
            sequence.scriptedSequence = walk;
            // isInterruptible lets the sequence be stopped. The test expects that to happen only
            // to the zombie with 50 health, while the healthy one walks past z = 20 with its
            // sequence still enabled.
            sequence.isInterruptible = true;
        }
        zombies[0].Health = 50;
        SequenceBehavior hurt = zombies[0].GetComponent<SequenceBehavior>();
        SequenceBehavior healthy = zombies[1].GetComponent<SequenceBehavior>();

        Assert.True(EngineHost.RunUntil(() => !hurt.enabled, 10f));
        Assert.True(EngineHost.RunUntil(() => zombies[1].transform.position.z > 20f, 10f));
        Assert.True(healthy.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }
}
