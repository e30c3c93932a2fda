// Job 16: scripted events of missions 2 to 9 and the skirmish.
using System.Collections.Generic;
using UnityEngine;
using UnDO;
using Xunit;
using static TutorialTests;

public class MissionScriptTests : GameTest
{
    /// <summary>
    /// Set by BuildBase and read by Unit and by the assertions; each scenario after
    /// EngineHost.Reset calls BuildBase again to replace it.
    /// </summary>
    MissionScene.Mission mission;

    /// <summary>Every mission scene has the sound manager and its combat song.</summary>
    void BuildBase()
    {
        mission = MissionScene.BuildBase();
        new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>();
        new GameObject("StreamingSong").AddComponent<AudioSource>().clip = new AudioClip { name = "song", length = 60f };
    }

    BaseCharacter Unit(float x, float z, bool zombie = false)
    {
        // Zombies come from the player's zombie prefab and everything else from the human prefab;
        // the same flag is passed on to Place.
        return MissionScene.Place(zombie ? mission.ZombiePrefab : mission.HumanPrefab, new Vector3(x, 0f, z), zombie);
    }

    /// <summary>A zone that units walk into: a trigger, with a kinematic body unless a moving one comes.</summary>
    static GameObject Zone(string name, GameObject parent, float z, bool withBody = true)
    {
        // When no parent is given, the zone gets a new parent object named after it; missions 5
        // and 9 pass their manager instead, so it is the parent of the zone whose trigger names
        // the manager's handler.
        GameObject zone = MissionScene.Child(parent ?? new GameObject(name + "_parent"), name);
        zone.transform.position = new Vector3(0f, 0f, z);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // 4 wide on x and 2 deep on z, centred at x = 0, which is where the walking units cross
        // it.
        box.size = new Vector3(4f, 2f, 2f);
        if (withBody) zone.AddComponent<Rigidbody>().isKinematic = true;
        return zone;
    }

    static GameObject Point(string name, float x, float z)
    {
        GameObject point = new GameObject(name);
        point.transform.position = new Vector3(x, 0f, z);
        return point;
    }

    static ScriptedSequence Path(float x, float z)
    {
        return Point("path", x, z).AddComponent<ScriptedSequence>();
    }

    /// <summary>The intro: its clip ends showing the popup, whose start button starts the mission.</summary>
    static GameObject Intro(string name, AnimationEvent introEvent)
    {
        MissionIntro intro = new GameObject(name).AddComponent<MissionIntro>();
        // Each scenario's own intro event comes before the Popup01 event at 1 s, the end of the 1
        // s clip, so its effect is in place before the start button appears.
        Animated(intro.gameObject).clip = MissionScene.Clip("intro", 1f, WrapMode.Once, introEvent, MissionScene.Event(1f, "Popup01"));
        intro.popup01 = Inactive("popup01");
        Animated(intro.popup01, "OutBottom");
        GameObject start = MissionScene.Child(intro.popup01, "start");
        start.AddComponent<MissionStartButton>();
        return start;
    }

    static EyePod EyePod(string name)
    {
        EyePod pod = new GameObject(name).AddComponent<EyePod>();
        // Disabled, so a pod's Rise animations run only when a script starts them.
        pod.enabled = false;
        pod.eyeStalk = Animated(MissionScene.Child(pod.gameObject, "stalk"), "Rise");
        pod.podBase = Animated(MissionScene.Child(pod.gameObject, "base"), "Rise");
        return pod;
    }

    [Fact]
    public void MissionsPlayTheirScriptedEvents()
    {
        // Mission 2: the starter human rises; the intro fades the roofs, its start selects the zombie;
        // walking past the bus stop brings a vigilante, leaving Brian's the ambulance, then the police.
        BuildBase();
        // The roof-fade event fires at 0.5 s, halfway through the intro.
        GameObject start = Intro("mission02", MissionScene.Event(0.5f, "DoMission02IntroRoofFade"));
        AnimEvents_Mission02 introEvents = MissionIntro.Instance.gameObject.AddComponent<AnimEvents_Mission02>();
        introEvents.burgerJointRoofTriggersParent = Inactive("roof_triggers");
        GameObject meatsack = MissionScene.UnitPrefab("civilian_meatsack", false, 60, 5);
        meatsack.AddComponent<Meatsack>();
        Mission02 m2 = Inactive("mission02_manager").AddComponent<Mission02>();
        // A human placed 5 units ahead; the first assertion waits for it to become the single
        // controlled zombie.
        m2.starterHuman = MissionScene.Place(meatsack, new Vector3(0f, 0f, 5f), false);
        m2.bubbaUnit = Unit(40f, 40f);
        Animated(m2.specialAttackPopup = Inactive("special_attack_popup"), "OutBottom");
        m2.ambulance = Inactive("ambulance");
        m2.policeCar01_Spawner = (m2.policeCar01 = Inactive("police_car01")).AddComponent<BaseSpawner>();
        m2.policeCar01_Spawner.prefabs = new[] { mission.HumanPrefab };
        PointSpawnPattern pattern = m2.policeCar01.AddComponent<PointSpawnPattern>();
        pattern.spawnCount = 1;
        // An empty spawn-point list; the test later finds the spawned cop as a child of the police
        // car.
        pattern.spawnPoints = new Transform[0];
        m2.policeCar02_Spawner = (m2.policeCar02 = Inactive("police_car02")).AddComponent<BaseSpawner>();
        m2.policeCar03_Spawner = (m2.policeCar03 = Inactive("police_car03")).AddComponent<BaseSpawner>();
        m2.chaosBar = new GameObject("chaos_bar", typeof(UIProgressBar)).AddComponent<FleshMeterHandler>();
        m2.chaosBar.fleshBar = m2.chaosBar.GetComponent<UIProgressBar>();
        m2.chaosBarPopup = Inactive("chaos_popup");
        // Activated only after every reference above has been set.
        m2.gameObject.SetActive(true);
        Mission02_BusStopVigilante busStop = Zone("bus_stop", null, -3f).AddComponent<Mission02_BusStopVigilante>();
        busStop.vigilante = MissionScene.UnitPrefab("vigilante", false, 80, 10);
        busStop.vigilante_locator = Point("vigilante_locator", 20f, -3f);
        // The bus stop zone at z = -3 lies on the way to this zone at z = -10, so one walk to z =
        // -10 crosses both.
        Zone("leaving_brians", null, -10f).AddComponent<Mission02_LeavingBriansTrigger>().mission02 = m2;

        Assert.True(EngineHost.RunUntil(() => mission.PlayerManager.GetControlledZombies().Count == 1, 10f));
        EngineHost.Step();
        BaseCharacter starter = mission.PlayerManager.GetControlledZombies()[0];
        // The risen starter is expected to have 70 health and a search range of 5.
        Assert.Equal(70, starter.Health);
        Assert.Equal(5f, starter.GetComponent<SenseEnemies>().searchRange);
        // The roof triggers are shown by the 0.5 s event, and the start button is live after the 1
        // s popup event.
        Assert.True(introEvents.burgerJointRoofTriggersParent.activeSelf && start.activeInHierarchy);
        EngineHost.Send(start, "OnClick", null);
        Assert.True(m2.specialAttackPopup.activeSelf && starter.IsSelected());
        // Killing the bubba unit sends the special-attack popup out with its OutBottom clip.
        m2.bubbaUnit.Kill(new WeaponHit());
        Assert.True(m2.specialAttackPopup.animation.IsPlaying("OutBottom"));
        starter.GetComponent<Commandable>().GoToPosition(new Vector3(0f, 0f, -10f));
        Assert.True(EngineHost.RunUntil(() => m2.ambulance.activeSelf, 10f));
        // The bus stop trigger is gone after spawning the vigilante at its locator, so Unity's ==
        // reports it as null.
        Assert.True(busStop == null);
        Assert.Equal(30f, GameObject.Find("vigilante(Clone)").GetComponent<SenseEnemies>().searchRange);
        // After the ambulance appears, the first police car may take up to 31 s.
        Assert.True(EngineHost.RunUntil(() => m2.policeCar01.activeSelf, 31f));
        EngineHost.Step(2);
        BaseCharacter cop = m2.policeCar01.GetComponentInChildren<BaseCharacter>();
        Assert.Equal(100f, cop.GetComponent<SenseEnemies>().searchRange);
        Assert.Equal(CombatAgent.AggroLevel.Chase, cop.CombatAgent.aggro);
        // Filling flesh to the maximum shows the chaos popup.
        mission.PlayerManager.addFlesh(mission.PlayerManager.getMaxFlesh());
        Assert.True(m2.chaosBarPopup.activeSelf);
        Assert.Empty(EngineHost.Exceptions);

        // Mission 3: attacking the receptionist raises the lobby alarm; the bus lets pedestrians out.
        EngineHost.Reset();
        BuildBase();
        BaseCharacter zombie = Unit(0f, 0f, true), receptionist = Unit(0f, 4f);
        receptionist.gameObject.AddComponent<AudioSource>();
        receptionist.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        Mission03 m3 = Inactive("mission03_manager").AddComponent<Mission03>();
        m3.attackOneOfSet = m3.gameObject.AddComponent<GoalAttackOneOfSet>();
        m3.attackOneOfSet.attackers = new[] { zombie.gameObject };
        m3.attackOneOfSet.unitsTargetSet = new[] { receptionist };
        m3.receptionist = receptionist.gameObject;
        m3.receptionistAlertAudio = new AudioClip { name = "alert", length = 1f };
        m3.randomBus = Inactive("bus");
        m3.randomBus.transform.position = new Vector3(0f, 0f, 40f);
        m3.randomBus.AddComponent<BoxCollider>();
        m3.randomBus.AddComponent<Rigidbody>().isKinematic = true;
        Animated(m3.randomBus, "busIntroPath", "busExitPath");
        // The bus at z = 40 sits over this zone and carries the kinematic body and collider
        // itself.
        Mission03_busTrigger busTrigger = Zone("bus_stop", null, 40f, false).AddComponent<Mission03_busTrigger>();
        busTrigger.bus = m3.randomBus;
        busTrigger.humanSpawnPoint = new[] { Point("bus_door", 30f, 44f) };
        busTrigger.pedestrians = new[] { mission.HumanPrefab };
        busTrigger.runPath = new[] { Path(40f, 44f) };
        // A one-bit layer mask that selects only the zombies layer.
        busTrigger.filterLayer = 1 << MissionScene.LayerZombies;
        m3.gameObject.SetActive(true);

        // The goal completes once the one attacker has attacked the one target.
        Assert.True(EngineHost.RunUntil(() => m3.attackOneOfSet.IsComplete(), 10f));
        Assert.True(receptionist.audio.isPlaying && GameObject.Find("StreamingSong").audio.isPlaying);
        // After the alarm, every player unit is expected to have a search range of 15.
        Assert.True(mission.PlayerManager.Units.TrueForAll(u => u.GetComponent<SenseEnemies>().searchRange == 15f));
        Assert.True(EngineHost.RunUntil(() => m3.randomBus.activeSelf && m3.randomBus.animation.IsPlaying("busExitPath"), 20f));
        // The pedestrians let out of the bus are the humans that carry a SequenceBehavior; any
        // count from 3 to 5 is accepted.
        Assert.InRange(mission.PlayerManager.HumanUnits.FindAll(h => h.GetComponent<SequenceBehavior>() != null).Count, 3, 5);
        Assert.Empty(EngineHost.Exceptions);

        // Missions 4, 5 and 9 and the skirmish: walking into the warehouse springs the trap, sends a
        // runner off and makes a human flee; the intro raises the base's eye pod, the start another.
        EngineHost.Reset();
        BuildBase();
        // This scenario's zombie comes from RagdollZombiePrefab, not from the base zombie prefab.
        zombie = MissionScene.Place(RagdollZombiePrefab(), Vector3.zero, true);
        Mission09 m9 = Inactive("mission09_manager").AddComponent<Mission09>();
        m9.warehouse01_trigger01 = Zone("trigger01", m9.gameObject, -6f);
        m9.warehouse01_trigger01.AddComponent<SendMessageUpTrigger>().methodName = "DoWarehouse01Trap";
        // trigger02 lies far off at z = -60; it is checked only for its removal by the trap.
        m9.warehouse01_trigger02 = Zone("trigger02", m9.gameObject, -60f);
        m9.warehouse01_lookout = Unit(0f, -30f).gameObject;
        m9.lookoutPath1 = Path(0f, -40f);
        m9.warehouse01_squad1 = new GameObject("squad1");
        m9.warehouse01_squad2 = new GameObject("squad2");
        BaseCharacter soldier = Unit(10f, -30f);
        soldier.transform.parent = m9.warehouse01_squad1.transform;
        m9.Squad1_Path1 = Path(10f, -20f);
        m9.Squad2_Path1 = Path(20f, -20f);
        m9.gameObject.SetActive(true);
        Mission05 m5 = new GameObject("mission05_manager").AddComponent<Mission05>();
        m5.humanFlee01 = Unit(-10f, -30f).gameObject;
        m5.humanFlee01.AddComponent<SequenceBehavior>().enabled = false;
        m5.humanFlee01.AddComponent<AudioSource>();
        m5.fleePath1_1 = Path(-10f, -40f);
        m5.fleeExclamations = new[] { new AudioClip { name = "aaah", length = 1f } };
        // The flee zone and the runner zone sit at z = -6 like trigger01, so one walk there fires
        // all three.
        Zone("flee_trigger", m5.gameObject, -6f).AddComponent<SendMessageUpTrigger>().methodName = "DoFleePath01";
        Mission04_runnerTrigger runner = Zone("runner_trigger", null, -6f).AddComponent<Mission04_runnerTrigger>();
        runner.pedestrian = Unit(30f, -30f).gameObject;
        runner.runPath = Path(40f, -40f);
        runner.filterLayer = 1 << MissionScene.LayerZombies;
        start = Intro("skirmish01", MissionScene.Event(0.5f, "DoUndeadBase"));
        Skirmish01 skirmish = new GameObject("skirmish01_manager").AddComponent<Skirmish01>();
        skirmish.eyePod = EyePod("eye_pod");
        // The base pod, raised by the intro's DoUndeadBase event at 0.5 s, is separate from the
        // skirmish pod that the start click raises.
        MissionIntro.Instance.gameObject.AddComponent<AnimEvents_Skirmish01>().eyePod = EyePod("base_pod");

        EngineHost.Step();
        // Before the trap, the squad soldier has a search range of 3.
        Assert.Equal(3f, soldier.GetComponent<SenseEnemies>().searchRange);
        Assert.True(EngineHost.RunUntil(() => start.activeInHierarchy, 2f));
        Assert.True(GameObject.Find("base_pod").GetComponent<EyePod>().podBase.IsPlaying("Rise"));
        // The skirmish pod is still disabled before the start click.
        Assert.False(skirmish.eyePod.enabled);
        EngineHost.Send(start, "OnClick", null);
        EngineHost.Step();
        Assert.True(skirmish.eyePod.eyeStalk.IsPlaying("Rise") && skirmish.eyePod.podBase.IsPlaying("Rise"));
        zombie.GetComponent<Commandable>().GoToPosition(new Vector3(0f, 0f, -6f));
        // The trap removes trigger02; Unity's == reports the destroyed object as null.
        Assert.True(EngineHost.RunUntil(() => m9.warehouse01_trigger02 == null, 10f));
        Assert.True(m9.warehouse01_lookout.GetComponent<SequenceBehavior>().enabled);
        Assert.Same(m5.fleePath1_1, m5.humanFlee01.GetComponent<SequenceBehavior>().scriptedSequence);
        Assert.True(m5.humanFlee01.audio.isPlaying);
        Assert.Same(runner.runPath, runner.pedestrian.GetComponent<SequenceBehavior>().scriptedSequence);
        // 4.1 s after the trap, the squad soldier is expected to have a search range of 15 and to
        // be walking Squad1_Path1.
        EngineHost.Run(4.1f);
        Assert.Equal(15f, soldier.GetComponent<SenseEnemies>().searchRange);
        Assert.Same(m9.Squad1_Path1, soldier.GetComponent<SequenceBehavior>().scriptedSequence);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Mission04KillGoalWaitsForEveryPoliceAndArmyUnit()
    {
        BuildBase();
        Mission04 m4 = Inactive("mission04_manager").AddComponent<Mission04>();
        // Police arrive after 1 s and the army after 2 s.
        m4.policeSpawnDelay = 1f;
        m4.armySpawnDelay = 2f;
        // Three groups of 2 make the 6 human units counted below.
        m4.poSpawnCount1 = m4.poSpawnCount2 = m4.arSpawnCount1 = 2;
        Animated(m4.policeCar1 = Inactive("police_car1"), "Car1_skidStop_mission04");
        Animated(m4.policeCar2 = Inactive("police_car2"), "Car2_skidStop_mission04");
        m4.armyTruck01 = Inactive("army_truck");
        m4.policeUnit1 = m4.policeUnit2 = MissionScene.UnitPrefab("police_unit", false, 80, 10);
        m4.armyUnit01 = MissionScene.UnitPrefab("army_unit", false, 120, 20);
        m4.policePath01 = Path(10f, 0f);
        m4.policePath02 = Path(-10f, 0f);
        m4.armyPath01 = Path(0f, 10f);
        GoalKillUnits goal = m4.gameObject.AddComponent<GoalKillUnits>();
        // An empty kill list, yet the goal must still wait for the units the mission spawns.
        goal.unitsToKill = new BaseCharacter[0];
        m4.gameObject.SetActive(true);

        Assert.True(EngineHost.RunUntil(() => GameObject.Find("army_unit(Clone)") != null, 5f));
        EngineHost.Step();
        Assert.True(m4.policeCar1.activeSelf && m4.policeCar2.activeSelf && m4.armyTruck01.activeSelf);
        // Reads the player manager built by BuildBase into the mission field.
        List<BaseCharacter> units = mission.PlayerManager.HumanUnits;
        Assert.Equal(6, units.Count);
        foreach (BaseCharacter unit in units)
            Assert.Contains(unit.GetComponent<SequenceBehavior>().scriptedSequence, unit.name.StartsWith("army")
                ? new[] { m4.armyPath01 } : new[] { m4.policePath01, m4.policePath02 });
        foreach (BaseCharacter unit in units)
        {
            // Checked before each kill, so the goal must stay incomplete until the last of the 6
            // units dies.
            Assert.False(goal.IsComplete());
            unit.Kill(new WeaponHit());
        }
        Assert.True(goal.IsComplete());
        Assert.Empty(EngineHost.Exceptions);
    }
}
