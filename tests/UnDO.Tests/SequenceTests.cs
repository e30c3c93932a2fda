/*
 * Tests scripted sequences handed to units in three ways: by a trigger volume, by a recruiter fed
 * from a spawner, and by an event on a damaged character. Step builds one walking step at a point,
 * linked to the next. Each test then follows the SequenceBehavior added to the unit, mainly
 * through its Finished event, which passes the step it ended on, to check where and when the unit
 * stops.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 12: scripted sequences and patrols.
public class SequenceTests : GameTest
{
    /// <summary>
    /// A null next ends the chain at this step.
    /// </summary>
    static ScriptedSequence Step(string name, Vector3 position, ScriptedSequence next)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        ScriptedSequence step = go.AddComponent<ScriptedSequence>();
        step.next = next;
        step.moveType = NavBehavior.MoveType.Walk;
        return step;
    }

    [Fact]
    public void ZombieEnteringTheTriggerSendsTheUnitsOnTheirPatrol()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter guard = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 20f), false);
        ScriptedSequence last = Step("patrol_2", new Vector3(10f, 0f, 30f), null);
        ScriptedSequence first = Step("patrol_1", new Vector3(10f, 0f, 20f), last);
        // At the last post the guard looks around: a clip of the guard's model.
        last.scriptedAnimation = MissionScene.Clip("look_around", 1.5f, WrapMode.Once);
        // The clip must be added to the guard's model under the same name so IsPlaying can find
        // it.
        guard.GetComponentInChildren<Animation>().AddClip(last.scriptedAnimation, "look_around");

        GameObject volume = new GameObject("patrol_trigger");
        volume.transform.position = new Vector3(-30f, 1f, 0f);
        BoxCollider box = volume.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 2f, 4f);
        volume.AddComponent<Rigidbody>().isKinematic = true;
        AssignUnitsToSequenceTrigger trigger = volume.AddComponent<AssignUnitsToSequenceTrigger>();
        trigger.units = new List<CombatAgent> { guard.CombatAgent };
        trigger.paths = new ScriptedSequence[] { first };
        // Only characters on the zombies layer pass the trigger's filter.
        trigger.filterLayer = 1 << MissionScene.LayerZombies;

        // A human in the volume is filtered out; the player's zombie sets the patrol off.
        MissionScene.Place(mission.HumanPrefab, new Vector3(-30f, 0f, 0f), false);
        EngineHost.Step(10);
        // After ten steps the guard still has no SequenceBehavior, so the human standing in the
        // volume set nothing off.
        Assert.Null(guard.GetComponent<SequenceBehavior>());

        MissionScene.Place(mission.ZombiePrefab, new Vector3(-30f, 0f, 0f), true);
        EngineHost.Step(2);
        SequenceBehavior patrol = guard.GetComponent<SequenceBehavior>();
        ScriptedSequence finished = null;
        patrol.Finished += (behavior, step) => finished = step;

        Assert.True(EngineHost.RunUntil(() => guard.GetComponentInChildren<Animation>().IsPlaying("look_around"), 30f));
        Assert.True(Vector3.Distance(guard.transform.position, last.transform.position) < 0.2f);
        Assert.Null(finished);
        float t = Time.time;
        Assert.True(EngineHost.RunUntil(() => finished != null, 30f));
        // Finished comes only after the 1.5 s look_around clip, at least 1.4 s after the clip was
        // first seen playing.
        Assert.True(Time.time - t >= 1.4f);
        Assert.Same(last, finished);
        Assert.True(Vector3.Distance(guard.transform.position, last.transform.position) < 0.2f);
        // The behaviour disables itself at the end of the chain.
        Assert.False(patrol.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RecruiterHandsOutOtherSequencesToItsLivingRecruits()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        ScriptedSequence a = Step("post_a", new Vector3(0f, 0f, 20f), null);
        ScriptedSequence b = Step("post_b", new Vector3(8f, 0f, 20f), null);
        AIRecruiter recruiter = new GameObject("recruiter").AddComponent<AIRecruiter>();
        recruiter.sequences = new ScriptedSequence[] { a, b };
        // With capacity 1 and two sequences, the test expects the recruit to finish a different
        // post second and return to the first post third.
        recruiter.capacity = 1;

        GameObject spawner = new GameObject("spawner");
        spawner.transform.position = new Vector3(4f, 0f, 14f);
        PointSpawnPattern pattern = spawner.AddComponent<PointSpawnPattern>();
        // An empty spawnPoints array, and the one spawned human ends up as a child of the spawner.
        pattern.spawnPoints = new Transform[0];
        pattern.spawnCount = 1;
        AISpawnPoint spawn = spawner.AddComponent<AISpawnPoint>();
        spawn.prefabs = new GameObject[] { mission.HumanPrefab };
        spawn.spawnCheckInterval = 0.5f;
        spawn.assignRecruiter = recruiter;

        EngineHost.Step(2);
        BaseCharacter recruit = spawner.GetComponentInChildren<BaseCharacter>();
        SequenceBehavior patrol = recruit.GetComponent<SequenceBehavior>();
        List<ScriptedSequence> walked = new List<ScriptedSequence>();
        patrol.Finished += (behavior, step) => walked.Add(step);

        Assert.True(EngineHost.RunUntil(() => walked.Count == 3, 40f));
        Assert.NotSame(walked[0], walked[1]);
        Assert.Same(walked[0], walked[2]);
        // The recruit ends within 2.2 m of the third step's point.
        Assert.True(Vector3.Distance(recruit.transform.position, walked[2].transform.position) <= 2.2f);
        Assert.Single(spawner.GetComponentsInChildren<BaseCharacter>());

        recruit.Kill(new UnDO.WeaponHit());
        // Twenty steps give the spawner time to replace the killed recruit. Two BaseCharacters are
        // then expected under it, the second already carrying a sequence from the recruiter.
        EngineHost.Step(20);
        BaseCharacter[] spawned = spawner.GetComponentsInChildren<BaseCharacter>();
        Assert.Equal(2, spawned.Length);
        Assert.NotNull(spawned[1].GetComponent<SequenceBehavior>().scriptedSequence);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HurtingTheSourceSendsItsUnitsAndThenItselfWhenTheyAreDead()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter guard = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 20f), false);
        ScriptedSequence alarm = Step("alarm", new Vector3(6f, 0f, 20f), null);
        alarm.alwaysEndInAcceptanceRadius = true;

        GameObject shopkeeper = (GameObject)Object.Instantiate(mission.HumanPrefab, new Vector3(0f, 0f, 30f), Quaternion.identity);
        // The shopkeeper is inactive while AssignSequenceOnEvent is added, so its units and paths
        // are filled in before the component's object is enabled.
        shopkeeper.SetActive(false);
        AssignSequenceOnEvent onEvent = shopkeeper.AddComponent<AssignSequenceOnEvent>();
        onEvent.units = new List<CombatAgent> { guard.CombatAgent };
        onEvent.paths = new ScriptedSequence[] { alarm };
        shopkeeper.SetActive(true);
        EngineHost.Step(2);

        BaseCharacter source = shopkeeper.GetComponent<BaseCharacter>();
        // A 5-point hit on the source sends the guard on the alarm step straight away, without
        // stepping the engine.
        source.DoDamage(new UnDO.WeaponHit(5, null, source, null));
        Assert.Same(alarm, guard.GetComponent<SequenceBehavior>().scriptedSequence);
        // alwaysEndInAcceptanceRadius is set on this step, and the guard must end within 2.1 m of
        // it.
        Assert.True(EngineHost.RunUntil(() => Vector3.Distance(guard.transform.position, alarm.transform.position) < 2.1f, 10f));

        // The next hit drops the dead guard; with no units left, the one after sends the source.
        guard.Kill(new UnDO.WeaponHit());
        source.DoDamage(new UnDO.WeaponHit(5, null, source, null));
        // That hit sends no sequence to the source itself; only the hit after it does.
        Assert.Null(shopkeeper.GetComponent<SequenceBehavior>());
        source.DoDamage(new UnDO.WeaponHit(5, null, source, null));
        Assert.Same(alarm, shopkeeper.GetComponent<SequenceBehavior>().scriptedSequence);
        Assert.Empty(EngineHost.Exceptions);
    }
}
