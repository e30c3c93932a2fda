// Job 6: RTS controls on PC.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PcControlsTests : GameTest
{
    MissionScene.Mission mission;
    List<BaseCharacter> zombies = new List<BaseCharacter>();
    BaseCharacter human;
    RtsControls controls;

    /// <summary>Three of the player's zombies side by side and a passive human far behind them.</summary>
    void BuildScene()
    {
        mission = MissionScene.BuildBase();
        for (int i = 0; i < 3; i++)
            zombies.Add(MissionScene.Place(mission.ZombiePrefab, new Vector3(-3f + 3f * i, 0f, 0f), true));
        human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, -25f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Run(1f);
        controls = mission.PlayerManager.GetRtsControls();
    }

    static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    static Vector3 OnScreen(BaseCharacter unit) { return OnScreen(unit.transform.position + Vector3.up); }

    /// <summary>A click, then a pause long enough that the next click is not a double click.</summary>
    static void Click(Vector3 screen, int button)
    {
        EngineHost.SetMousePosition(screen);
        EngineHost.PressMouse(button);
        EngineHost.Step();
        EngineHost.ReleaseMouse(button);
        EngineHost.Run(0.3f);
    }

    void AssertSelected(params BaseCharacter[] units)
    {
        List<BaseCharacter> selected = controls.GetSelectedUnits();
        Assert.Equal(units.Length, selected.Count);
        foreach (BaseCharacter unit in units)
        {
            Assert.Contains(unit, selected);
            Assert.True(unit.IsSelected());
        }
    }

    [Fact]
    public void ClickShiftAndBoxSelectThenMoveInFormationAndAttack()
    {
        BuildScene();
        Assert.IsType<RtsPCInput>(controls);

        Click(OnScreen(zombies[0]), 0);
        AssertSelected(zombies[0]);
        EngineHost.PressKey(KeyCode.LeftShift);
        Click(OnScreen(zombies[1]), 0);
        EngineHost.ReleaseKey(KeyCode.LeftShift);
        AssertSelected(zombies[0], zombies[1]);
        Click(OnScreen(zombies[2]), 0);
        AssertSelected(zombies[2]);

        // A drag from one corner to the other boxes all three.
        Vector3 corner = OnScreen(zombies[0]) + new Vector3(60f, -60f, 0f);
        EngineHost.SetMousePosition(corner);
        EngineHost.PressMouse(0);
        EngineHost.Step();
        EngineHost.SetMousePosition(OnScreen(zombies[2]) + new Vector3(-60f, 60f, 0f));
        EngineHost.Step(2);
        Assert.Equal(RtsControls.RtsState.Selecting, controls.State);
        EngineHost.ReleaseMouse(0);
        EngineHost.Run(0.3f);
        AssertSelected(zombies[0], zombies[1], zombies[2]);

        // A right click on the ground sends them there as a group, each to its own place.
        Vector3 destination = new Vector3(5f, 0f, -5f);
        Click(OnScreen(destination), 1);
        Assert.True(EngineHost.RunUntil(() => zombies.TrueForAll(z => !z.GetComponent<NavMeshAgent>().hasPath), 10f));
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Vector3.Distance(zombies[i].transform.position, destination) < 2f);
            for (int j = 0; j < i; j++)
                Assert.True(Vector3.Distance(zombies[i].transform.position, zombies[j].transform.position) > 0.5f);
        }

        // A right click on the human sends them all to attack it.
        Click(OnScreen(human), 1);
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 15f));
        Assert.All(zombies, z => Assert.Same(human, z.CombatBehavior.GetEnemy()));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ControlGroupsCtrlToggleDoubleClickAndSelectAll()
    {
        BuildScene();
        zombies[2].UnitProfile.type = UnitProfile.UnitType.SpeedZombie;

        TapButton("Select All");
        AssertSelected(zombies[0], zombies[1], zombies[2]);
        EngineHost.PressKey(KeyCode.LeftControl);
        Click(OnScreen(zombies[0]), 0);
        AssertSelected(zombies[1], zombies[2]);
        EngineHost.TapKey(KeyCode.Alpha1);
        EngineHost.ReleaseKey(KeyCode.LeftControl);
        EngineHost.TapKey(KeyCode.Escape);
        AssertSelected();

        // A unit that dies leaves its group.
        zombies[1].DoDamage(new UnDO.WeaponHit(1000, null, zombies[1], null));
        EngineHost.TapKey(KeyCode.Alpha1);
        AssertSelected(zombies[2]);

        // A double click adds every controlled unit of the clicked one's type.
        zombies[1] = MissionScene.Place(mission.ZombiePrefab, new Vector3(0f, 0f, 2f), true);
        EngineHost.Run(0.5f);
        EngineHost.SetMousePosition(OnScreen(zombies[0]));
        for (int i = 0; i < 2; i++)
        {
            EngineHost.PressMouse(0);
            EngineHost.Step();
            EngineHost.ReleaseMouse(0);
            EngineHost.Step();
        }
        AssertSelected(zombies[0], zombies[1]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraPansWithinBoundsZoomsCentersOnUnitAndPauses()
    {
        BuildScene();
        GameObject pauseObj = new GameObject("PauseMenu");
        pauseObj.SetActive(false);
        mission.PlayerManager.pauseMenu = pauseObj.AddComponent<PauseMenu>();
        int pans = 0;
        controls.CameraPanHappened += pan => pans++;
        Camera camera = Camera.main;

        // The rig faces -z, so pushing right pans toward -x, until the level's edge.
        EngineHost.SetAxis("Horizontal", 1f);
        EngineHost.Run(1f);
        Assert.Equal(-16f, controls.transform.position.x, 1);
        Assert.True(pans > 0);
        EngineHost.Run(5f);
        EngineHost.SetAxis("Horizontal", 0f);
        Assert.Equal(controls.minX, controls.transform.position.x, 3);

        // Scrolling lowers the camera to its lowest altitude, still looking at the rig.
        EngineHost.SetAxis("Mouse ScrollWheel", 1f);
        EngineHost.Run(2f);
        EngineHost.SetAxis("Mouse ScrollWheel", 0f);
        Assert.Equal(controls.minAltitude, camera.transform.position.y, 1);
        Vector3 toRig = (controls.transform.position - camera.transform.position).normalized;
        Assert.True(Vector3.Dot(camera.transform.forward, toRig) > 0.999f);

        // Center on Unit brings the rig back to the selected unit.
        controls.SelectUnit(zombies[2]);
        TapButton("Center on Unit");
        EngineHost.Run(2.5f);
        Assert.True(Vector3.Distance(controls.transform.position, zombies[2].transform.position) < 0.1f);

        TapButton("Pause");
        Assert.True(pauseObj.activeSelf);
        float pausedAt = Time.time;
        EngineHost.Step(10);
        Assert.Equal(pausedAt, Time.time);
        TapButton("Pause");
        Assert.False(pauseObj.activeSelf);
        EngineHost.Step();
        Assert.True(Time.time > pausedAt);
        Assert.Empty(EngineHost.Exceptions);
    }
}
