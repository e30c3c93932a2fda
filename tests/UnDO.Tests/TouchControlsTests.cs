// Job 7: touch controls.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TouchControlsTests : GameTest
{
    /// <summary>
    /// Set up by BuildScene and read by the helpers and the tests.
    /// </summary>
    MissionScene.Mission mission;
    List<BaseCharacter> zombies = new List<BaseCharacter>();
    BaseCharacter human;
    RtsTouchControls controls;

    /// <summary>The touch rig as the game's touch prefab holds it: the controls on the pivot, the camera on "CameraPlayer".</summary>
    static GameObject TouchPlayerPrefab()
    {
        return EngineHost.Prefab("rts_touch_player", root =>
        {
            RtsTouchControls touch = root.AddComponent<RtsTouchControls>();
            touch.selectionTemplateSmall = MissionScene.EffectPrefab("selection_small");
            touch.selectionTemplateLarge = MissionScene.EffectPrefab("selection_large");
            touch.selectionIndicatorTemplate = MissionScene.EffectPrefab("selection_indicator");
            touch.moveTemplateSmall = MissionScene.EffectPrefab("move_small");
            touch.moveTemplateLarge = MissionScene.EffectPrefab("move_large");
            // The camera sits 10 up and 12 back from the pivot; the pinch checks measure its
            // height and its aim at the rig.
            GameObject cameraObj = MissionScene.Child(root, "CameraPlayer");
            cameraObj.tag = "MainCamera";
            cameraObj.transform.localPosition = new Vector3(0f, 10f, -12f);
            cameraObj.AddComponent<Camera>();
        });
    }

    void BuildScene()
    {
        // The iPhone platform makes the player manager use the touch rig prefab instead of other
        // controls.
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        mission = MissionScene.BuildBase();
        mission.PlayerManager.rtsTouchPlayerPrefab = TouchPlayerPrefab();
        for (int i = 0; i < 3; i++)
            zombies.Add(MissionScene.Place(mission.ZombiePrefab, new Vector3(-3f + 3f * i, 0f, 0f), true));
        // Three zombies stand at x −3, 0 and 3; the human, 25 m away with aggro IgnoreSensor, does
        // not react and can only be attacked on command.
        human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, -25f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        // One second lets the rig spawn before its controls are fetched.
        EngineHost.Run(1f);
        controls = (RtsTouchControls)mission.PlayerManager.GetRtsControls();
    }

    /// <summary>
    /// Projects a world point to pixels through the main camera and drops the depth.
    /// </summary>
    static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>
    /// Aims one unit above the unit's origin so the point lands on its body and not on the ground.
    /// </summary>
    static Vector2 OnScreen(BaseCharacter unit) { return OnScreen(unit.transform.position + Vector3.up); }

    /// <summary>
    /// Recognizers of one type are separate components on the controls; the index chooses among
    /// them, e.g. tap 0 for a single tap and 1 for a double tap, drag 0 for one finger and 1 for
    /// two fingers.
    /// </summary>
    T Recognizer<T>(int index) where T : GestureRecognizer { return controls.GetComponents<T>()[index]; }

    void Tap(Vector2 position, int taps)
    {
        // The tap arrives already recognized, with one finger at the tapped point.
        TapGesture tap = new TapGesture { State = GestureRecognitionState.Recognized, Position = position, StartPosition = position };
        tap.Fingers = new FingerGestures.FingerList(new FingerGestures.Finger(0, position));
        Recognizer<TapRecognizer>(taps - 1).Raise(tap);
        EngineHost.Step();
    }

    /// <summary>
    /// Raises a start at the origin, one move covering the whole delta, and an end with zero delta,
    /// stepping after each.
    /// </summary>
    void Drag(DragRecognizer recognizer, Vector2 from, Vector2 to)
    {
        DragGesture drag = new DragGesture { State = GestureRecognitionState.Started, StartPosition = from, Position = from };
        recognizer.Raise(drag);
        EngineHost.Step();
        drag.State = GestureRecognitionState.InProgress;
        drag.DeltaMove = to - from;
        drag.Position = to;
        recognizer.Raise(drag);
        EngineHost.Step();
        drag.State = GestureRecognitionState.Ended;
        drag.DeltaMove = Vector2.zero;
        recognizer.Raise(drag);
        EngineHost.Step();
    }

    /// <summary>
    /// Requires exactly these units to be selected, in any order.
    /// </summary>
    void AssertSelected(params BaseCharacter[] units)
    {
        List<BaseCharacter> selected = controls.GetSelectedUnits();
        Assert.Equal(units.Length, selected.Count);
        foreach (BaseCharacter unit in units) Assert.Contains(unit, selected);
    }

    [Fact]
    public void TapAndDragSelectThenTapMovesAndDoubleTapAttacks()
    {
        BuildScene();
        // The rig starts facing yaw 180, toward −z, which the pan and twist checks build on.
        Assert.Equal(180f, controls.transform.eulerAngles.y, 1);

        Tap(OnScreen(zombies[0]), 1);
        AssertSelected(zombies[0]);
        Tap(OnScreen(zombies[1]), 1);
        AssertSelected(zombies[1]);
        // The box runs from 60 px beyond zombie 0 to 60 px beyond zombie 2, enclosing all three,
        // and the controls return to the Default state afterwards.
        Drag(Recognizer<DragRecognizer>(0), OnScreen(zombies[0]) + new Vector2(60f, -60f), OnScreen(zombies[2]) + new Vector2(-60f, 60f));
        AssertSelected(zombies[0], zombies[1], zombies[2]);
        Assert.Equal(RtsControls.RtsState.Default, controls.State);

        // A single tap on open ground sends the selected zombies there; once none has a path left,
        // each must be within 2 m.
        Vector3 destination = new Vector3(5f, 0f, -5f);
        Tap(OnScreen(destination), 1);
        EngineHost.Run(0.5f);
        Assert.True(EngineHost.RunUntil(() => zombies.TrueForAll(z => !z.GetComponent<NavMeshAgent>().hasPath), 10f));
        for (int i = 0; i < 3; i++)
            Assert.True(Vector3.Distance(zombies[i].transform.position, destination) < 2f);

        // A double tap on the human orders an attack; it must take damage, and every zombie must
        // hold it as its enemy.
        Tap(OnScreen(human), 2);
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 15f));
        Assert.All(zombies, z => Assert.Same(human, z.CombatBehavior.GetEnemy()));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TwoFingersPanPinchZoomsTwistRotatesOnlyWhileUnlocked()
    {
        BuildScene();
        Camera camera = Camera.main;
        // The counters show that each gesture raises its event exactly once.
        int pans = 0, turns = 0;
        controls.CameraPanHappened += pan => pans++;
        controls.CameraRotateHappened += angle => turns++;
        PinchRecognizer pinch = Recognizer<PinchRecognizer>(0);
        TwistRecognizer twist = Recognizer<TwistRecognizer>(0);

        // Two fingers dragging right move the ground with them: the rig, facing -z, goes to +x,
        // and keeps gliding after release. Disabling and enabling the controls keeps the gestures.
        controls.enabled = false;
        controls.enabled = true;
        // Recognizer 1 is the two-finger drag, moving 100 px to the right.
        Drag(Recognizer<DragRecognizer>(1), new Vector2(400f, 300f), new Vector2(500f, 300f));
        Assert.True(controls.transform.position.x > 0.5f);
        Assert.Equal(1, pans);
        // After release the rig must keep moving by more than 0.5 within half a second.
        float released = controls.transform.position.x;
        EngineHost.Run(0.5f);
        Assert.True(controls.transform.position.x > released + 0.5f);

        // While locked, a pinch leaves the camera at its starting height of 10.
        controls.LockCameraControls(true);
        Raise(pinch, new PinchGesture { Delta = 50f });
        Assert.Equal(10f, camera.transform.position.y, 3);
        controls.LockCameraControls(false);
        // Unlocked, the pinch lowers the camera along its line of sight, so it still looks
        // straight at the rig with a dot product above 0.999.
        Raise(pinch, new PinchGesture { Delta = 50f });
        Assert.True(camera.transform.position.y < 9.9f);
        Vector3 toRig = (controls.transform.position - camera.transform.position).normalized;
        Assert.True(Vector3.Dot(camera.transform.forward, toRig) > 0.999f);

        // A 30° twist turns the rig from 180 to 210 within one second and raises a single rotate
        // event.
        Raise(twist, new TwistGesture { DeltaRotation = 30f, TotalRotation = 30f });
        EngineHost.Run(1f);
        Assert.Equal(210f, controls.transform.eulerAngles.y, 0);
        Assert.Equal(1, turns);

        // A two-finger tap on the HUD brings the rig over the unit whose icon was tapped last, if any.
        GameObject hudCamera = new GameObject("HUDCamera");
        // An orthographic HUD camera far from the scene, with a 14-wide UI-layer bar near the
        // bottom of its view, gives the two-finger tap at (512, 20) something on the HUD to hit.
        hudCamera.transform.position = new Vector3(1000f, 0f, 0f);
        hudCamera.AddComponent<Camera>().orthographic = true;
        GameObject iconBar = new GameObject("icon_bar");
        iconBar.layer = MissionScene.LayerUI;
        iconBar.transform.position = new Vector3(1000f, -4.5f, 10f);
        iconBar.AddComponent<BoxCollider>().size = new Vector3(14f, 1f, 1f);
        TapGesture tap = new TapGesture { State = GestureRecognitionState.Recognized, Position = new Vector2(512f, 20f) };
        tap.Fingers = new FingerGestures.FingerList(new FingerGestures.Finger(0, tap.Position), new FingerGestures.Finger(1, tap.Position + Vector2.right * 30f));
        // The first tap comes before any icon has been clicked, so there is no unit to move over.
        Recognizer<TapRecognizer>(0).Raise(tap);
        // Clicking the third icon handler selects its unit, which becomes the target of the next
        // HUD tap.
        EngineHost.Send(mission.PlayerManager.GetComponentsInChildren<UnitIconHandler>()[2].gameObject, "OnClick", null);
        BaseCharacter iconUnit = controls.GetSelectedUnits()[0];
        // The second tap must bring the rig to within 0.1 of that unit within 2.5 s.
        Recognizer<TapRecognizer>(0).Raise(tap);
        EngineHost.Run(2.5f);
        Assert.True(Vector3.Distance(controls.transform.position, iconUnit.transform.position) < 0.1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>A two-finger gesture: started, one update, ended.</summary>
    void Raise<T>(GestureRecognizerTS<T> recognizer, T gesture) where T : Gesture
    {
        gesture.Fingers = new FingerGestures.FingerList(new FingerGestures.Finger(0, new Vector2(400f, 300f)), new FingerGestures.Finger(1, new Vector2(600f, 300f)));
        foreach (GestureRecognitionState state in new[] { GestureRecognitionState.Started, GestureRecognitionState.InProgress, GestureRecognitionState.Ended })
        {
            gesture.State = state;
            recognizer.Raise(gesture);
            EngineHost.Step();
        }
    }

    [Fact]
    public void TouchFiltersWithholdTouchesByFlagAndOverTheUiLayer()
    {
        BuildScene();
        // A separate TapRecognizer with TapTest shows whether touches get through, both by its
        // Raise result and by its log lines.
        GameObject tapped = new GameObject("tap_test");
        TapRecognizer tapTest = tapped.AddComponent<TapRecognizer>();
        tapped.AddComponent<TapTest>();
        TouchInputModerateByFlag flag = new GameObject("touch_flag").AddComponent<TouchInputModerateByFlag>();
        EngineHost.Step();

        // With the flag off, the tap selects nothing, a direct Raise returns false, and TapTest
        // logs nothing.
        flag.SetWillProcessTouches(false);
        Tap(OnScreen(zombies[0]), 1);
        Assert.False(tapTest.Raise(new TapGesture()));
        AssertSelected();
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("Tapped that"));
        flag.SetWillProcessTouches(true);
        // With the flag on, the same tap selects zombie 0, and both the handler's log lines
        // appear.
        Tap(OnScreen(zombies[0]), 1);
        Assert.True(tapTest.Raise(new TapGesture()));
        AssertSelected(zombies[0]);
        Assert.Contains(EngineHost.Log, line => line.Contains("HandleGesture"));
        Assert.Contains(EngineHost.Log, line => line.Contains("Tapped that"));

        // The UI camera's filter: a touch on a UI-layer collider reaches no gesture.
        GameObject uiCamera = new GameObject("UI Root");
        // The UI camera sits far from the scene, so only the button in front of it is hit through
        // it.
        uiCamera.transform.position = new Vector3(1000f, 0f, 0f);
        Camera ui = uiCamera.AddComponent<Camera>();
        ui.orthographic = true;
        uiCamera.AddComponent<TouchInputModerateByLayer>();
        GameObject button = new GameObject("button");
        button.layer = MissionScene.LayerUI;
        button.transform.position = new Vector3(1000f, 0f, 10f);
        button.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        EngineHost.Step();
        // A touch at (512, 384) is aimed at the button, so the layer filter withholds it from the
        // gesture.
        Assert.False(tapTest.Raise(new TapGesture { Position = new Vector2(512f, 384f) }));
        // A tap elsewhere, on zombie 2, misses the UI and still selects.
        Tap(OnScreen(zombies[2]), 1);
        AssertSelected(zombies[2]);
        Assert.Empty(EngineHost.Exceptions);
    }
}
