// Job 15: Mission 1 tutorial.
using UnityEngine;
using UnDO;
using Xunit;

public class TutorialTests : GameTest
{
    MissionScene.Mission mission;
    TutorialManager t;
    BaseCharacter geek, victim, bathroomBoy, panTarget;
    SequenceBehavior copyGirlWalk;
    Mission01_Timer timer;

    /// <summary>
    /// Returns a new GameObject that is already inactive, so components added to it do not wake
    /// until the caller activates it; popups, markers and the manager itself start this way.
    /// </summary>
    internal static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Creates a fresh GameObject at the given world position and returns the new T on it, so one
    /// call places a goal, a collider or a sequence.
    /// </summary>
    internal static T At<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Each clip lasts one second, plays once, and is registered under the same string it was built
    /// from.
    /// </summary>
    internal static Animation Animated(GameObject go, params string[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in clips) anim.AddClip(MissionScene.Clip(clip, 1f, WrapMode.Once), clip);
        return anim;
    }

    /// <summary>A zombie with its ragdoll, as in the scenes: triggers take only zombies standing.</summary>
    internal static GameObject RagdollZombiePrefab()
    {
        GameObject prefab = MissionScene.UnitPrefab("zombie_ragdolled", true, 100, 25);
        GameObject ragdoll = MissionScene.Child(prefab, "ragdoll");
        MissionScene.Child(ragdoll, "Hips");
        prefab.AddComponent<RagdollControl>().ragdoll = ragdoll;
        return prefab;
    }

    /// <summary>A hidden popup with its exit clip and a continue button that may call the tutorial.</summary>
    GameObject Popup(string name, string exitClip, string onContinue = null)
    {
        // The popup starts hidden; the test later waits for the tutorial to show it.
        GameObject popup = Inactive(name);
        Animated(popup, exitClip);
        GameObject button = MissionScene.Child(popup, "ButtonContinue");
        button.AddComponent<BoxCollider>();
        // The EventDelegate binds to t by method name, so t must already be assigned; BuildScene
        // creates the manager before any popup. Without onContinue the button has only its
        // collider, and a click calls nothing.
        if (onContinue != null) button.AddComponent<UIButton>().onClick.Add(new EventDelegate(t, onContinue));
        return popup;
    }

    /// <summary>A thing of the scene with health: a door, a fridge, a phone line, a car.</summary>
    static BaseCharacter Thing(string name, Vector3 position)
    {
        // Each thing stands on a BoxCollider with 50 of 50 health, and the test ends it with a
        // single Kill.
        BaseCharacter thing = At<BoxCollider>(name, position).gameObject.AddComponent<BaseCharacter>();
        thing.Health = thing.MaxHealth = 50;
        return thing;
    }

    static GoalKillUnits KillGoal(BaseCharacter unit)
    {
        // The goal sits where its unit stands and lists that one unit as its only target.
        GoalKillUnits goal = At<GoalKillUnits>("goal_" + unit.name, unit.transform.position);
        goal.unitsToKill = new[] { unit };
        return goal;
    }

    static T HiddenGoal<T>(string name, Vector3 position) where T : BaseGoal
    {
        // Deactivated right after creation, so the goal waits for the tutorial to switch it on;
        // the test reads IsActive and IsComplete on these.
        T goal = At<T>(name, position);
        goal.gameObject.SetActive(false);
        return goal;
    }

    static ParticleSystem Marker(string name)
    {
        return Inactive(name).AddComponent<ParticleSystem>();
    }

    /// <summary>The mission 1 scene, the TutorialManager's links filled as the inspector fills them.</summary>
    void BuildScene()
    {
        mission = MissionScene.BuildBase();
        GameObject meatsack = MissionScene.UnitPrefab("civilian_meatsack", false, 60, 5);
        meatsack.AddComponent<Meatsack>();
        geek = MissionScene.Place(RagdollZombiePrefab(), new Vector3(3f, 0f, 4f), true);
        victim = MissionScene.Place(meatsack, new Vector3(30f, 0f, 30f), false);
        bathroomBoy = MissionScene.Place(meatsack, new Vector3(-30f, 0f, 30f), false);
        panTarget = MissionScene.Place(mission.HumanPrefab, new Vector3(80f, 0f, 0f), false);
        BaseCharacter panTarget2 = MissionScene.Place(mission.HumanPrefab, new Vector3(80f, 0f, -3f), false);
        foreach (BaseCharacter human in new[] { victim, bathroomBoy, panTarget, panTarget2 })
            human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;

        // The manager stays inactive while every link below is filled and is switched on only at
        // the end of BuildScene, so its startup sees the whole scene.
        GameObject manager = Inactive("TutorialManager");
        t = manager.AddComponent<TutorialManager>();
        t.cancelIntro = new GameObject("cancel_intro");
        // Sending OnClick to this object, as the test does, calls CancelIntro on the manager.
        t.cancelIntro.AddComponent<UIButton>().onClick.Add(new EventDelegate(t, "CancelIntro"));
        // Patient zero feeds on the doctor; the copy girl walks off when the intro says so.
        t.geekPatientZero = geek.gameObject;
        t.geekPatientZeroSequence = At<ScriptedSequence>("geek_feeds", geek.transform.position);
        // The feeding sequence starts disabled; the test expects the first frame to enable it and
        // the select popup's continue to disable it again.
        geek.gameObject.AddComponent<SequenceBehavior>().scriptedSequence = t.geekPatientZeroSequence;
        geek.GetComponent<SequenceBehavior>().enabled = false;
        // The walk stays off until the camera clip's DoCopyGirl event at 1 s; AnimEvents_Mission01
        // holds this behaviour as copyGirl, and the test finds it enabled at 2.5 s.
        copyGirlWalk = victim.gameObject.AddComponent<SequenceBehavior>();
        copyGirlWalk.enabled = false;
        t.doctorVictimBloodPuddle = new GameObject("blood_puddle", typeof(ParticleSystem));
        t.doctorVictimBloodSpurt = new GameObject("blood_spurt", typeof(ParticleSystem));
        Animated(t.doctorAnimation = new GameObject("doctor"), "doctor_eaten");

        // The intro camera's clip shows the first popup near its end; skipping seeks it to 27.66 s.
        t.introCamera = new GameObject("camera_intro");
        // Tagged MainCamera so Camera.main resolves to the intro camera while it exists.
        t.introCamera.tag = "MainCamera";
        t.introCamera.AddComponent<Camera>();
        MissionScene.Child(t.introCamera, "listener").AddComponent<AudioListener>();
        // A 30-second clip with DoCopyGirl at 1 s and DoMission01_Popup01 at 28 s; after a skip to
        // 27.66 s the popup event is 0.34 s away, well inside the test's 3-second wait.
        t.introCamera.AddComponent<Animation>().clip = MissionScene.Clip("camera_intro_mission01_unity", 30f, WrapMode.Once,
            MissionScene.Event(1f, "DoCopyGirl"), MissionScene.Event(28f, "DoMission01_Popup01"));
        t.introCamera.animation.AddClip(t.introCamera.animation.clip, "camera_intro_mission01_unity");
        t.introCamera.AddComponent<AnimEvents_Mission01>().copyGirl = copyGirlWalk;

        t.tutorialPopup01 = Popup("popup01", "OutBottom", "StartGame");
        t.tutorialPopup01_roofTrigger = Inactive("roof_trigger");
        t.hudCamera = new GameObject("hud_camera").AddComponent<Camera>();
        t.mission01UICamera = t.hudCamera.gameObject.AddComponent<UICamera>();
        // Both HUD cameras start off; continuing the first popup must turn hudCamera on.
        t.hudCamera.enabled = t.mission01UICamera.enabled = false;
        t.selectZombieTutorialPopup = Popup("select_popup", "OutRight", "SelectZombieTutorial_Finish");
        t.moveZombieTutorialPopup = Popup("move_popup", "OutLeft");
        // Where to walk the zombie: a trigger under the manager that sends it the finish.
        GameObject moveTrigger = t.moveZombieTutorialTrigger = MissionScene.Child(manager, "move_trigger");
        moveTrigger.transform.position = new Vector3(-3f, 0f, -2f);
        // Unity reports trigger contacts only when one side has a Rigidbody; a kinematic one lets
        // the trigger fire without physics moving it.
        moveTrigger.AddComponent<BoxCollider>().isTrigger = true;
        moveTrigger.AddComponent<Rigidbody>().isKinematic = true;
        // The message travels up the hierarchy, which is why the trigger is a child of the
        // manager: the finish reaches TutorialManager.
        moveTrigger.AddComponent<SendMessageUpTrigger>().methodName = "MoveZombieTutorial_Finish";
        // The test reads this goal through GetComponent<BaseGoal>() to see the move step become
        // active.
        moveTrigger.AddComponent<GoalMoveCameraToLocation>().radius = 0f;
        moveTrigger.SetActive(false);

        t.tutorialPopup04 = Popup("popup04", "OutTop");
        t.tutorialPopup04_victimGoal = KillGoal(victim);
        t.tutorialPopup04_victimMeatsack = victim.GetComponent<Meatsack>();
        t.newZombieTutorial = Popup("new_zombie_popup", "OutRight");
        t.newZombieTutorial_bathroomBoyMeatsack = bathroomBoy.GetComponent<Meatsack>();
        t.newZombieTutorial_bathroomBoyCustomAudio = MissionScene.Child(bathroomBoy.gameObject, "custom_audio");
        t.doorTutorial_breakDoor = Inactive("break_door_popup");
        t.doorTutorial_doorTarget = Thing("bathroom_door", new Vector3(28f, 0f, 65f));
        // The door cannot be hurt until its step begins; the test expects it enabled after the
        // icon double-click.
        t.doorTutorial_doorTarget.enabled = false;
        t.doorTutorial_doorMarker = Inactive("door_marker");
        t.doorTutorial_doorGoal = KillGoal(t.doorTutorial_doorTarget);
        // Turning the camera is done once the view is back over the tutorial area.
        t.cameraRotateTutorial = Popup("rotate_popup", "OutBottomFast");
        t.cameraRotateTutorial_goal = HiddenGoal<GoalMoveCameraToLocation>("goal_rotate", new Vector3(23f, 0f, 80f));
        ((GoalMoveCameraToLocation)t.cameraRotateTutorial_goal).radius = 15f;
        t.doubleClickIconTutorial = Popup("double_click_popup", "OutBottomFast");
        t.doubleClickIconTutorial_goal = HiddenGoal<GoalDoubleClickAnyUnitIcon>("goal_double_click", Vector3.zero);
        t.cameraPanTutorial = Popup("pan_popup", "OutBottomFast");
        t.cameraPanTutorial_goal = HiddenGoal<GoalMoveCameraToLocation>("goal_pan", new Vector3(80f, 0f, 0f));
        // Both pan targets stand at x = 80 beside the pan goal; hurting one of them also completes
        // the pan.
        t.cameraPanTutorial_target01 = panTarget;
        t.cameraPanTutorial_target02 = panTarget2;

        t.destroyPhoneGoal = KillGoal(Thing("phone_line", new Vector3(60f, 0f, 40f)));
        t.phoneGoalMarker = Marker("phone_marker");
        t.briansFridge = Thing("fridge", new Vector3(40f, 0f, 40f));
        t.briansGoalMarker = Marker("brians_marker");
        // The brains in Brian's fridge show once it breaks.
        BaseCharacter brains = Thing("brains", new Vector3(40f, 0f, 41f));
        t.briansGoal = KillGoal(brains);
        // Parenting under the goal lets the test find the brains with GetComponentInChildren,
        // which by default skips inactive objects, so that lookup works only after the fridge
        // breaking has shown them.
        brains.transform.parent = t.briansGoal.transform;
        brains.gameObject.SetActive(false);

        t.countdownText = Popup("countdown_text", "OutLeft");
        t.countdownTimer = Inactive("countdown_timer");
        Animated(t.countdownTimer, "Mission01CounterExit");
        timer = t.countdownTimer.AddComponent<Mission01_Timer>();
        timer.timerLabel = t.countdownTimer.AddComponent<UILabel>();
        // Three seconds, so the label reads "00:03" right after the timer appears.
        timer.numberOfSeconds = 3;
        t.callTheCops = new AudioClip { name = "call_the_cops", length = 2f };

        // The police car: blowing it up ends the mission.
        t.PoliceCar_NewAnim = Inactive("police_car_new_anim");
        t.policeCar = Thing("police_car", new Vector3(60f, 0f, 60f)).gameObject;
        GameObject blast = MissionScene.Child(t.policeCar, "explosion");
        // Hidden at first; with detonateOnEnable the Explosive goes off as soon as something
        // enables the blast.
        blast.SetActive(false);
        t.policeCarExplosive = blast.AddComponent<Explosive>();
        t.policeCarExplosive.detonateOnEnable = true;
        t.policeCarExplosive.countdown = -1f;
        t.policeCarExplosive.explosionEffectPrefab = MissionScene.EffectPrefab("explosion_fx");
        Destructible destructible = t.policeCar.AddComponent<Destructible>();
        destructible.enableObjects = new[] { blast };
        // The blast is the only object listed to enable, and the list to destroy is empty rather
        // than null.
        destructible.destroyObjects = new GameObject[0];
        t.policeCar.AddComponent<GoalDestroyObjects>().objectsToDestroy = new[] { destructible };
        // A single police prefab; the test expects three units whose names start with police_unit
        // once the car is active.
        t.police_prefabs = new[] { MissionScene.UnitPrefab("police_unit", false, 80, 10) };
        // Activating last starts the manager with every link assigned; the second test shows that
        // a manager started with empty links throws.
        manager.SetActive(true);
    }

    static void Click(GameObject popup)
    {
        // Transform.Find returns null when the popup has no ButtonContinue child, and .gameObject
        // would then throw. The Step lets the click's handlers run before the caller asserts.
        EngineHost.Send(popup.transform.Find("ButtonContinue").gameObject, "OnClick", null);
        EngineHost.Step();
    }

    [Fact]
    public void TutorialLeadsFromTheIntroThroughEveryStepToThePoliceAndTheEnd()
    {
        // The first Step runs the manager's startup: the feeding sequence turns on and the capsule
        // radius reads 1. By 2.5 s the copy girl walks and the blood spurt plays, while there is
        // still no player object.
        BuildScene();
        EngineHost.Step();
        Assert.True(geek.GetComponent<SequenceBehavior>().enabled);
        Assert.Equal(1f, geek.GetComponent<CapsuleCollider>().radius);
        EngineHost.Run(2.5f);
        Assert.Null(mission.PlayerManager.GetPlayerObject());
        Assert.True(t.doctorVictimBloodSpurt.particleSystem.isPlaying);
        Assert.True(copyGirlWalk.enabled);

        // Skipping the intro jumps to its end, where the first popup shows; its button starts the game.
        EngineHost.Send(t.cancelIntro, "OnClick", null);
        // RunUntil returns false if the popup is not shown within 3 s.
        Assert.True(EngineHost.RunUntil(() => t.tutorialPopup01.activeSelf, 3f));
        Click(t.tutorialPopup01);
        // Both fields read as null once the game starts; Unity's overloaded == also treats
        // destroyed objects as null.
        Assert.True(t.cancelIntro == null && t.introCamera == null);
        Assert.NotNull(mission.PlayerManager.GetPlayerObject());
        Assert.True(t.hudCamera.enabled && t.selectZombieTutorialPopup.activeSelf);

        Click(t.selectZombieTutorialPopup);
        // Continuing the select popup ends the scripted feed: the sequence is off and the capsule
        // shrinks to 0.3.
        Assert.False(geek.GetComponent<SequenceBehavior>().enabled);
        Assert.Equal(0.3f, geek.GetComponent<CapsuleCollider>().radius);
        Assert.True(t.moveZombieTutorialTrigger.GetComponent<BaseGoal>().IsActive);

        // The player walks patient zero into the marked place.
        TapButton("Select All");
        // Mouse button 1 is the right button; pressing, stepping one frame and releasing leaves
        // the button held for exactly one frame.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(t.moveZombieTutorialTrigger.transform.position));
        EngineHost.PressMouse(1);
        EngineHost.Step();
        EngineHost.ReleaseMouse(1);
        Assert.True(EngineHost.RunUntil(() => t.tutorialPopup04.activeSelf, 10f));
        Assert.True(t.tutorialPopup04_victimGoal.IsActive);

        // The victim rises; selecting both zombies ends that step, and the bathroom boy rises too.
        victim.Kill(new WeaponHit());
        Assert.True(EngineHost.RunUntil(() => t.newZombieTutorial.activeSelf, 10f));
        TapButton("Select All");
        // The continue collider is off, so this step cannot be clicked through; only game events
        // move it on.
        Assert.False(t.newZombieTutorial.transform.Find("ButtonContinue").GetComponent<BoxCollider>().enabled);
        bathroomBoy.Kill(new WeaponHit());
        Assert.True(EngineHost.RunUntil(() => t.doubleClickIconTutorial.activeSelf, 10f));
        // By the time the double-click popup shows, the rotate goal must already be complete.
        Assert.True(t.cameraRotateTutorial_goal.IsComplete());

        // The first icon in the HUD's grid stands for any unit; double-clicking it completes that
        // goal and opens the door step.
        GameObject icon = mission.PlayerManager.GetRtsHUD().unitIconsGrid.transform.GetChild(0).gameObject;
        EngineHost.Send(icon, "OnDoubleClick", null);
        EngineHost.Step();
        Assert.True(t.doubleClickIconTutorial_goal.IsComplete());
        Assert.True(t.doorTutorial_doorGoal.IsActive && t.doorTutorial_doorTarget.enabled);

        t.doorTutorial_doorTarget.Kill(new WeaponHit());
        // Killing the door moves on to the pan step within the same frame, without a Step.
        Assert.True(t.cameraPanTutorial.activeSelf && t.cameraPanTutorial_goal.IsActive);
        // Hurting a target also finishes the camera pan; the phone goal is listed 8 s later.
        panTarget.DoDamage(new WeaponHit(5, null, panTarget, geek));
        Assert.True(t.cameraPanTutorial_goal.IsComplete() && t.briansGoalMarker.gameObject.activeSelf);
        // 8.1 s is just past the 8 s delay, a tenth of a second of margin.
        EngineHost.Run(8.1f);
        Assert.True(t.destroyPhoneGoal.IsActive);

        t.briansFridge.Kill(new WeaponHit());
        // This finds the brains only because the fridge's death has already activated them.
        BaseCharacter brains = t.briansGoal.GetComponentInChildren<BaseCharacter>();
        brains.Kill(new WeaponHit());
        // The fridge and the brains alone do not start the countdown; the phone line must also
        // die.
        Assert.False(t.countdownText.activeSelf);
        // The phone line is reached through the goal's own unitsToKill list.
        t.destroyPhoneGoal.GetComponent<GoalKillUnits>().unitsToKill[0].Kill(new WeaponHit());
        Assert.True(EngineHost.RunUntil(() => t.countdownText.activeSelf, 1f));
        Assert.True(EngineHost.RunUntil(() => timer.gameObject.activeSelf, 5f));
        // One more frame lets the timer write its label.
        EngineHost.Step();
        Assert.Equal("00:03", timer.timerLabel.text);

        // The countdown runs out: the police arrive by their car; blowing it up wins the mission.
        Assert.True(EngineHost.RunUntil(() => t.policeCar.GetComponent<BaseGoal>().IsActive, 12f));
        // Seventy frames give the police time to appear.
        EngineHost.Step(70);
        Assert.Equal(3, mission.PlayerManager.HumanUnits.FindAll(h => h.name.StartsWith("police_unit")).Count);
        // The timer is gone by now; Unity's == reports a destroyed component as null.
        Assert.True(timer == null);
        t.policeCar.GetComponent<BaseCharacter>().Kill(new WeaponHit());
        // Result stays null until the mission ends, and true means the mission was won.
        Assert.True(EngineHost.RunUntil(() => mission.Result.HasValue, 5f));
        Assert.True(mission.Result.Value);
        // Any exception the engine caught during the run fails the test.
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TutorialWithAnEmptyLinkLogsItsOneErrorAndDoesNotStart()
    {
        // A manager with every link left unset.
        new GameObject("TutorialManager").AddComponent<TutorialManager>();
        EngineHost.Run(1f);
        // Exactly one exception is expected, so the manager stops at the first missing link
        // instead of failing on each one.
        Assert.IsType<UnassignedReferenceException>(Assert.Single(EngineHost.Exceptions));
    }
}
