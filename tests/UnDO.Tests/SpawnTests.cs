/*
 * Exercises the spawners, each built by a helper that leaves the spawner component disabled with
 * its prefabs set, so that a controller or the test decides when spawning starts. Spawn events
 * record each unit as it appears, and the tests check timing, placement, parenting, routes and
 * which units the player manager takes over. The cases covered are point patterns feeding a
 * recruiter's route, zombie spawn requests sent through NetworkManager, grid and volume patterns
 * inside their colliders, and civilians from a trigger volume and from a destructible prop. Each
 * test runs the scene through EngineHost and ends by requiring that no exceptions were logged.
 */
using System.Collections.Generic;
using UnDO;
using UnityEngine;
using Xunit;

// Job 11: spawning.
public class SpawnTests : GameTest
{
    /// <summary>
    /// The object stays active and only the component is disabled, so enabling the component is
    /// enough to start it and nothing spawns before then.
    /// </summary>
    static T Spawner<T>(string name, Vector3 position, params GameObject[] prefabs) where T : BaseSpawner
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        T spawner = go.AddComponent<T>();
        spawner.enabled = false;
        spawner.prefabs = prefabs;
        return spawner;
    }

    /// <summary>
    /// Creates a walkable ScriptedSequence point that serves as a route target for spawned or
    /// triggered units.
    /// </summary>
    static ScriptedSequence Step(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        ScriptedSequence step = go.AddComponent<ScriptedSequence>();
        step.moveType = NavBehavior.MoveType.Walk;
        return step;
    }

    [Fact]
    public void ChosenSpawnPointSendsItsUnitsOutOnTheRecruitersRoutes()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        ScriptedSequence busStop = Step("bus_stop", new Vector3(10f, 0f, 16f));
        AIRecruiter recruiter = new GameObject("recruiter").AddComponent<AIRecruiter>();
        recruiter.sequences = new ScriptedSequence[] { busStop };
        List<AISpawnPoint> spawners = new List<AISpawnPoint>();
        // Two identical spawners at x 0 and x 20, each with a 1 s start delay, checks every 2 s, a
        // cap of 3 units, two spawn points 2 m apart and the shared recruiter.
        for (int i = 0; i < 2; i++)
        {
            AISpawnPoint spawner = Spawner<AISpawnPoint>("spawn_alley" + i, new Vector3(20f * i, 0f, 20f), mission.HumanPrefab);
            spawner.startDelay = 1f;
            spawner.spawnCheckInterval = 2f;
            spawner.totalUnits = 3;
            spawner.assignRecruiter = recruiter;
            PointSpawnPattern pattern = spawner.gameObject.AddComponent<PointSpawnPattern>();
            pattern.spawnPoints = new Transform[] { MissionScene.Child(spawner.gameObject, "a").transform, MissionScene.Child(spawner.gameObject, "b").transform };
            pattern.spawnPoints[0].localPosition = Vector3.zero;
            pattern.spawnPoints[1].localPosition = new Vector3(2f, 0f, 0f);
            pattern.spawnCount = 2;
            spawners.Add(spawner);
        }
        // The controller is built inactive so that its spawner list and count are set before it
        // wakes; activating it must enable exactly one of the two spawners.
        GameObject controllerObj = new GameObject("spawn_controller");
        controllerObj.SetActive(false);
        SpawnController controller = controllerObj.AddComponent<SpawnController>();
        controller.spawners = spawners.ToArray();
        controller.numSpawnersToEnable = 1;
        controllerObj.SetActive(true);
        // The chosen spawner is whichever one the controller enabled, and only its Spawned event
        // is observed.
        AISpawnPoint chosen = spawners.Find(s => s.enabled);
        Assert.Single(spawners.FindAll(s => s.enabled));
        List<int> groups = new List<int>();
        List<GameObject> units = new List<GameObject>();
        List<Vector3> places = new List<Vector3>();
        List<ScriptedSequence> routes = new List<ScriptedSequence>();
        // Each spawn records the unit, its group index, its position at spawn time and the route
        // its SequenceBehavior was given.
        chosen.Spawned += (unit, group) =>
        {
            units.Add(unit);
            groups.Add(group);
            places.Add(unit.transform.position);
            routes.Add(unit.GetComponent<SequenceBehavior>().scriptedSequence);
        };

        // Before the 1 s start delay nothing has spawned; by 1.1 s the first wave has filled both
        // spawn points.
        EngineHost.Run(0.9f);
        Assert.Empty(units);
        EngineHost.Run(0.2f);
        Assert.Equal(2, units.Count);
        Vector3 a = chosen.transform.position, b = a + new Vector3(2f, 0f, 0f);
        Assert.NotEqual(places[0], places[1]);
        Assert.All(places, place => Assert.True(place == a || place == b));
        // After 7.1 s in all, the groups read 0, 0, 1: two units in the first wave and one in the
        // next, because a cap of 3 leaves room for only one more.
        EngineHost.Run(6f);
        Assert.Equal(new List<int> { 0, 0, 1 }, groups);
        foreach (GameObject unit in units)
        {
            Assert.Same(chosen.transform, unit.transform.parent);
            Assert.Contains(unit.GetComponent<BaseCharacter>(), mission.PlayerManager.HumanUnits);
        }
        Assert.All(routes, route => Assert.Same(busStop, route));
        // Only the first unit is checked for arrival, within 2.5 m of the bus stop that every
        // recorded route points to.
        Assert.True(Vector3.Distance(units[0].transform.position, busStop.transform.position) < 2.5f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlacedAndRequestedZombiesComeUnderThePlayersControl()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        // A SpeedZombie request needs this prefab; the spawned unit's name,
        // "speedzombie_unit(Clone)", shows it was made from it.
        mission.PlayerManager.speedZombiePrefab = MissionScene.UnitPrefab("speedzombie_unit", true, 80, 20);
        // The mask is set before the request, and both the placed and the requested zombie are
        // expected to carry walkableMask 5, so the setting also reaches units that join later.
        mission.PlayerManager.SetWalkableMask(4, true, 0);
        BaseCharacter placed = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        EngineHost.Step(2);

        // The request goes through the NetworkManager singleton; after two steps the new zombie is
        // expected second in the controlled list, at the requested position.
        NetworkManager.Instance.SendZombieSpawnRequest(new Vector3(3f, 0f, 0f), "zombie", UnitProfile.UnitType.SpeedZombie);
        EngineHost.Step(2);
        List<BaseCharacter> controlled = mission.PlayerManager.GetControlledZombies();
        Assert.Equal(2, controlled.Count);
        Assert.Same(placed, controlled[0]);
        Assert.Equal("speedzombie_unit(Clone)", controlled[1].name);
        Assert.Equal(new Vector3(3f, 0f, 0f), controlled[1].transform.position);
        Assert.All(controlled, zombie => Assert.Equal(5, zombie.GetComponent<NavMeshAgent>().walkableMask));
        Assert.Equal(2, mission.PlayerManager.CommandableUnits.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PatternsLayTheirSpawnsOutInsideTheirVolumes()
    {
        // The marker has no components; only the positions of the spawned children matter.
        GameObject marker = EngineHost.Prefab("marker", go => { });
        BaseSpawner grid = Spawner<BaseSpawner>("grid", new Vector3(10f, 0f, 0f), marker);
        // A 4 × 1 × 6 box centred on (10, 0, 0) spans x 8 to 12 and z −3 to 3, the bounds checked
        // below.
        grid.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 6f);
        GridSpawnPattern gridPattern = grid.gameObject.AddComponent<GridSpawnPattern>();
        // A 2 × 3 grid gives six points, and the HashSet count requires all six to be distinct.
        gridPattern.xCount = 2;
        gridPattern.yCount = 3;
        BaseSpawner volume = Spawner<BaseSpawner>("volume", new Vector3(-10f, 0f, 0f), marker);
        // The sphere has a radius of 3 around (−10, 0, 0), and spawns are kept at least 1 apart;
        // from a range of 5 to 6, the test expects exactly 5.
        volume.gameObject.AddComponent<SphereCollider>().radius = 3f;
        VolumeSpawnPattern volumePattern = volume.gameObject.AddComponent<VolumeSpawnPattern>();
        volumePattern.spawnCountMin = 5;
        volumePattern.spawnCountMax = 6;
        volumePattern.minDistance = 1f;
        // Both spawners are enabled but their objects are deactivated, so spawning waits until the
        // object controller activates them.
        grid.enabled = volume.enabled = true;
        grid.gameObject.SetActive(false);
        volume.gameObject.SetActive(false);
        GameObject controllerObj = new GameObject("spawn_objects");
        controllerObj.SetActive(false);
        SpawnObjectController controller = controllerObj.AddComponent<SpawnObjectController>();
        controller.spawnObjects = new GameObject[] { grid.gameObject, volume.gameObject };
        // Five objects are asked for and only two exist; the test expects both to be activated and
        // to spawn.
        controller.numObjectsToEnable = 5;
        controllerObj.SetActive(true);

        EngineHost.Step(3);
        List<Vector3> gridPoints = Children(grid.transform);
        Assert.Equal(6, gridPoints.Count);
        Assert.All(gridPoints, p => Assert.True(p.x >= 8f && p.x <= 12f && p.z >= -3f && p.z <= 3f));
        Assert.Equal(6, new HashSet<Vector3>(gridPoints).Count);
        List<Vector3> volumePoints = Children(volume.transform);
        Assert.Equal(5, volumePoints.Count);
        Assert.All(volumePoints, p => Assert.True(Vector3.Distance(p, volume.transform.position) <= 3f));
        for (int i = 0; i < volumePoints.Count; i++)
            for (int j = i + 1; j < volumePoints.Count; j++)
                Assert.True(Vector3.Distance(volumePoints[i], volumePoints[j]) >= 1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// Reads the world positions of the direct children, since spawned units are parented under
    /// their spawner.
    /// </summary>
    static List<Vector3> Children(Transform parent)
    {
        List<Vector3> points = new List<Vector3>();
        foreach (Transform child in parent) points.Add(child.position);
        return points;
    }

    [Fact]
    public void ATriggerAndABrokenPropEachBringOutOneCivilian()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        ScriptedSequence route = Step("run_path", new Vector3(30f, 0f, 30f));
        // The trigger object is built inactive so that its collider, body and spawn settings are
        // all in place before it wakes.
        GameObject triggerObj = new GameObject("civ_trigger");
        triggerObj.SetActive(false);
        BoxCollider box = triggerObj.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 2f, 4f);
        // A kinematic Rigidbody makes the static box take part in trigger contacts with the
        // zombies placed at x ±1 inside it.
        triggerObj.AddComponent<Rigidbody>().isKinematic = true;
        RandCivSpawnTrigger trigger = triggerObj.AddComponent<RandCivSpawnTrigger>();
        trigger.spawnPoint = Step("civ_door", new Vector3(30f, 0f, 20f)).gameObject;
        trigger.pedestrians = new GameObject[] { mission.HumanPrefab };
        trigger.runPath = new ScriptedSequence[] { route };
        // filterLayer is a bit mask, so it holds the zombie layer shifted into place rather than
        // the layer index.
        trigger.filterLayer = 1 << MissionScene.LayerZombies;
        triggerObj.SetActive(true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(-1f, 0f, 0f), true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(1f, 0f, 0f), true);

        GameObject dumpster = new GameObject("dumpster");
        dumpster.SetActive(false);
        dumpster.transform.position = new Vector3(-30f, 0f, 20f);
        BaseCharacter bins = dumpster.AddComponent<BaseCharacter>();
        // The dumpster is a BaseCharacter with 40 health, so damage can destroy it; a 0% chance of
        // no spawn means its destruction must always yield a unit.
        bins.Health = bins.MaxHealth = 40;
        Destructible destructible = dumpster.AddComponent<Destructible>();
        destructible.destroyObjects = destructible.enableObjects = new GameObject[0];
        // Empty object and sound lists leave the spawn itself as the only visible effect of the
        // destruction.
        AISpawnSingleUnitOnDestruction hidden = dumpster.AddComponent<AISpawnSingleUnitOnDestruction>();
        hidden.unitPrefabs = new GameObject[] { mission.HumanPrefab };
        hidden.unitSounds = new SoundData[0];
        hidden.percentChanceForNoSpawn = 0f;
        GameObject fromDumpster = null;
        hidden.UnitSpawned += unit => fromDumpster = unit;
        dumpster.SetActive(true);

        EngineHost.Step(3);
        List<BaseCharacter> humans = mission.PlayerManager.HumanUnits;
        Assert.Single(humans);
        Assert.Same(route, humans[0].GetComponent<SequenceBehavior>().scriptedSequence);
        // 10 damage leaves 30 health and spawns nothing.
        bins.DoDamage(new WeaponHit(10, null, bins, null));
        Assert.Null(fromDumpster);
        // 30 more damage brings the health to 0, so the unit is spawned at once, at the dumpster's
        // position.
        bins.DoDamage(new WeaponHit(30, null, bins, null));
        Assert.NotNull(fromDumpster);
        Assert.Equal(new Vector3(-30f, 0f, 20f), fromDumpster.transform.position);
        EngineHost.Step(2);
        // Two steps later the dumpster is gone and the spawned civilian counts as a second human
        // unit.
        Assert.Null(GameObject.Find("dumpster"));
        Assert.Equal(2, mission.PlayerManager.HumanUnits.Count);
        Assert.Empty(EngineHost.Exceptions);
    }
}
