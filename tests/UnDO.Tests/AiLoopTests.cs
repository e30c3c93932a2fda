/*
 * Checks the unit AI loop. A zombie spawned through the network manager waits out its spawn clip,
 * then senses, chases, faces and hits a human. Other tests disable the CombatAgent and tick Behave
 * trees from BLCombatBehaviorLibrary by hand, or call NavBehavior directly, so only the code under
 * test moves the unit. Each test builds the base mission first.
 */
using UnityEngine;
using Xunit;

// Job 1: the unit AI loop.
public class AiLoopTests : GameTest
{
    /// <summary>
    /// A zombie prefab that rises out of the ground: its model plays the spawn clip on awake, whose
    /// end event tells the agent the spawn is done, and a child sensor (SenseEnemies2) senses for it.
    /// </summary>
    static GameObject SpawningZombiePrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("zombie_spawning", true, 100, 25);
        // isSpawning starts true; the test requires it still set 1 s in, before the clip's end
        // event.
        prefab.GetComponent<BaseCharacter>().isSpawning = true;
        // The model child is found by the prefab name with "_lod0" appended, so this relies on
        // UnitPrefab naming its model that way.
        Animation animation = prefab.transform.Find("zombie_spawning_lod0").animation;
        // The 1.5 s clip has one event, DoSpawnComplete, at its very end.
        animation.AddClip(MissionScene.Clip("spawn_ground_unity", 1.5f, WrapMode.Once,
            MissionScene.Event(1.5f, "DoSpawnComplete")), "spawn_ground_unity");
        animation.clip = animation.GetClip("spawn_ground_unity");
        GameObject sensorObj = MissionScene.Child(prefab, "sensor");
        SphereCollider sphere = sensorObj.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 12f;
        SenseEnemies2 sensor = sensorObj.AddComponent<SenseEnemies2>();
        sensor.enemyLayers = 1 << MissionScene.LayerHumans;
        // Trigger radius and searchRange are both 12 and only the human layer is sensed; the human
        // 8 away is within both.
        sensor.searchRange = 12f;
        return prefab;
    }

    [Fact]
    public void SpawnedZombieFinishesSpawningThenSensesChasesFacesAndAttacksAHuman()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // Set before the spawn request so the spawned unit comes from this prefab.
        mission.PlayerManager.zombiePrefab = SpawningZombiePrefab();
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 8f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        BaseCharacter zombie = null;
        // The handler must be attached before the request, and since the next lines use zombie
        // right after the request, the request has to raise UnitAdded synchronously or zombie is
        // still null.
        mission.PlayerManager.UnitAdded += unit => zombie = unit.GetComponent<BaseCharacter>();
        EngineHost.Step();

        NetworkManager.Instance.SendZombieSpawnRequest(Vector3.zero, "zombie", UnitProfile.UnitType.Zombie);
        bool spawned = false;
        zombie.CombatAgent.SpawnCompleted += agent => spawned = true;
        Assert.IsType<SenseEnemies2>(zombie.CombatAgent.Sensor);

        // At 1 s the 1.5 s spawn clip is still playing, so the zombie is still spawning and has
        // not yet taken the human 8 away as its enemy.
        EngineHost.Run(1f);
        Assert.True(zombie.isSpawning);
        Assert.Null(zombie.CombatBehavior.GetEnemy());
        // Spawn must complete within a further second, and the zombie must not have moved while
        // rising.
        Assert.True(EngineHost.RunUntil(() => spawned, 1f));
        Assert.Equal(Vector3.zero, zombie.transform.position);

        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 10f));
        Assert.Same(human, zombie.CombatBehavior.GetEnemy());
        Assert.True(Vector3.Distance(zombie.transform.position, human.transform.position) < 2.5f);
        Vector3 toHuman = (human.transform.position - zombie.transform.position).normalized;
        // A dot product above 0.99 means the zombie faces within about 8 degrees of the human.
        Assert.True(Vector3.Dot(zombie.transform.forward, toHuman) > 0.99f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// The library's Follow tree (T1), which the CombatAgent tree holds inline: a move to the enemy,
    /// then a turn to face it, through the agent's own actions.
    /// </summary>
    [Fact]
    public void FollowTreeWalksAnAgentToItsEnemyAndTurnsItToFaceIt()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        // Disabled so its own loop does not drive the zombie while the test ticks the Follow tree
        // by hand.
        zombie.CombatAgent.enabled = false;
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(6f, 0f, 6f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(2);
        Behave.Runtime.Tree follow = BLCombatBehaviorLibrary.InstantiateTree(BLCombatBehaviorLibrary.TreeType.Follow, zombie.CombatAgent);
        Assert.Equal(BLCombatBehaviorLibrary.TreeType.Follow, BLCombatBehaviorLibrary.Type(follow));
        zombie.CombatBehavior.SetEnemy(human);
        // BeginFollowEnemy must report true once an enemy is set, before the tree is ticked.
        Assert.True(zombie.CombatAgent.BeginFollowEnemy());

        Behave.Runtime.BehaveResult result = Behave.Runtime.BehaveResult.Running;
        // The tree is ticked once per frame for up to 10 s; result keeps the last value so the
        // final outcome can be checked.
        Assert.True(EngineHost.RunUntil(() => (result = follow.Tick()) != Behave.Runtime.BehaveResult.Running, 10f));
        Assert.Equal(Behave.Runtime.BehaveResult.Success, result);
        Assert.True(zombie.CombatBehavior.IsEnemyInCombatRange());
        Vector3 toHuman = (human.transform.position - zombie.transform.position).normalized;
        Assert.True(Vector3.Dot(zombie.transform.forward, toHuman) > 0.99f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// A script step that completes at once while the repeat condition is still running ends the
    /// tree's tick; the condition is asked again on the next tick.
    /// </summary>
    [Fact]
    public void ARunningRepeatConditionEndsTheTreeTick()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        // Disabled so only the hand-made tree below runs.
        zombie.CombatAgent.enabled = false;
        ScriptedSequence jump = new GameObject("jump").AddComponent<ScriptedSequence>();
        jump.moveType = NavBehavior.MoveType.Teleport;
        jump.transform.position = new Vector3(0f, 0f, 5f);
        // The sequence is a single teleport to (0, 0, 5), given to the zombie through a
        // SequenceBehavior.
        zombie.gameObject.AddComponent<SequenceBehavior>().scriptedSequence = jump;
        EngineHost.Step(2);
        Behave.Runtime.Tree tree = BLCombatBehaviorLibrary.InstantiateTree(BLCombatBehaviorLibrary.TreeType.CombatAgent, zombie.CombatAgent);
        int asked = 0;
        // ShouldRepeatScript: Running, and Failure from the fifth call on so that a loop ends.
        tree.SetTickForward(20, sender => ++asked < 5 ? Behave.Runtime.BehaveResult.Running : Behave.Runtime.BehaveResult.Failure);

        // If the tick went back to the condition after the teleport, asked would climb to 5 and
        // the tick would end with Failure; a Running result with asked at 1 shows it stopped at
        // the first Running answer.
        Assert.Equal(Behave.Runtime.BehaveResult.Running, tree.Tick());
        Assert.Equal(1, asked);
        // The teleport step has already run within that one tick.
        Assert.Equal(new Vector3(0f, 0f, 5f), zombie.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PathFollowingResumesAfterTwoTeleports()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        zombie.CombatAgent.enabled = false;
        EngineHost.Step(2);
        NavBehavior nav = zombie.CombatAgent.PathBehavior;
        nav.Teleport(new Vector3(0f, 0f, 5f));
        // Ticking between the two teleports lets the first be handled before the second is issued.
        nav.TickAction(null);
        nav.Teleport(new Vector3(0f, 0f, 10f));
        nav.TickAction(null);
        // After both teleports are handled, the move type is back to Run and the unit sits at the
        // second target.
        Assert.Equal(NavBehavior.MoveType.Run, nav.moveType);
        Assert.Equal(new Vector3(0f, 0f, 10f), zombie.transform.position);
    }
}
