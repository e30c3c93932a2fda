// Job 26: animation events and scene triggers.
using UnityEngine;
using Xunit;

public class AnimEventTests : GameTest
{
    [Fact]
    public void DelayedCrashAnimationRattlesSwapsCarvesAndFades()
    {
        // A SoundManager with its AudioSource exists before any event plays the crash sound.
        new GameObject("SoundManager", typeof(AudioSource), typeof(SoundManager));
        SoundData crashSound = EngineHost.Prefab("crash_sound", p => p.AddComponent<SoundData>()).GetComponent<SoundData>();
        // One 2 s clip named crash, which must later sit on the bus's AudioSource.
        crashSound.audioClips = new[] { new AudioClip { name = "crash", length = 2f } };

        // A bus prop whose crash clip drives the scene through its animation events.
        GameObject bus = new GameObject("bus");
        GameObject intact = MissionScene.Child(bus, "bus_intact");
        GameObject wreck = MissionScene.Child(bus, "bus_wreck");
        NavMeshObstacle obstacle = wreck.AddComponent<NavMeshObstacle>();
        wreck.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
        wreck.AddComponent<FadeEffect>();
        // The wreck starts inactive, with its obstacle, transparent material and FadeEffect
        // already on it.
        wreck.SetActive(false);
        bus.transform.position = new Vector3(5f, 0f, 5f);
        Animation anim = bus.AddComponent<Animation>();
        AnimationEvent fade = MissionScene.Event(0.6f, "DoFade");
        fade.intParameter = 1;
        // Event times within the 1 s clip: rattle at 0.1 s, swap at 0.4 s, carving at 0.5 s, fade
        // at 0.6 s.
        anim.AddClip(MissionScene.Clip("bus_crash", 1f, WrapMode.Once, MissionScene.Event(0.1f, "DoObjectRattleParticles"),
            MissionScene.Event(0.4f, "DoEnableOrSwap"), MissionScene.Event(0.5f, "DoEnableNavmeshCarving"), fade), "bus_crash");
        AudioSource busAudio = bus.AddComponent<AudioSource>();
        AnimEvent_ObjectRattle rattle = bus.AddComponent<AnimEvent_ObjectRattle>();
        rattle.objectRattleParticles = MissionScene.EffectPrefab("rattle_dust").transform;
        rattle.soundData = crashSound;
        AnimEvent_EnableOrSwap swap = bus.AddComponent<AnimEvent_EnableOrSwap>();
        swap.originalObjectToDestroy = intact;
        swap.newObjectToEnable = wreck;
        bus.AddComponent<AnimEvent_EnableNavmeshCarving>().objectsToEnableForCarving = new[] { wreck };
        bus.AddComponent<AnimEvent_FadeToTransparent>();
        PlayAnimAfterTime delayed = bus.AddComponent<PlayAnimAfterTime>();
        delayed.animationName = "bus_crash";
        delayed.secondsToWait = 1f;

        // With PlayAnimAfterTime's 1 s wait, nothing plays at 0.9 s; at 1.2 s the clip is 0.2 s in
        // and past the rattle event, so the dust sits at the bus's (5, 0, 5) and the crash sound
        // plays.
        EngineHost.Run(0.9f);
        Assert.False(anim.isPlaying);
        EngineHost.Run(0.3f);
        Assert.True(anim.IsPlaying("bus_crash"));
        ParticleSystem dust = Object.FindObjectOfType<ParticleSystem>();
        Assert.Equal(bus.transform.position, dust.transform.position);
        Assert.Same(crashSound.audioClips[0], busAudio.clip);
        Assert.True(busAudio.isPlaying);

        // At 1.7 s the clip is 0.7 s in and past the swap, carving and fade events; Unity's ==
        // null holds for the destroyed intact object.
        EngineHost.Run(0.5f);
        Assert.True(intact == null);
        Assert.True(wreck.activeSelf);
        Assert.True(obstacle.carving);
        // By 3.2 s the fade has brought the wreck's alpha to 0.
        EngineHost.Run(1.5f);
        Assert.Equal(0f, wreck.renderer.material.color.a);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TriggersAndUnitEventsSetOffSceneActions()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject ragdoll = MissionScene.Child(mission.ZombiePrefab, "ragdoll");
        MissionScene.Child(ragdoll, "Hips");
        // The ragdoll with its Hips child goes onto the zombie prefab before any zombie is placed.
        mission.ZombiePrefab.AddComponent<RagdollControl>().ragdoll = ragdoll;

        // A gate that opens as if clicked when a zombie walks into its volume, once.
        GameObject gate = new GameObject("gate");
        Animation gateAnim = gate.AddComponent<Animation>();
        gateAnim.AddClip(MissionScene.Clip("gate_open", 0.5f, WrapMode.Once), "gate_open");
        gate.AddComponent<PlayAnimOnClick>().animationName = "gate_open";
        GameObject volume = MissionScene.Child(gate, "gate_trigger");
        volume.transform.position = new Vector3(20f, 0f, 0f);
        BoxCollider box = volume.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 4f, 4f);
        // A kinematic rigidbody on the trigger volume lets Unity report colliders entering it; the
        // trigger sends OnClick up to the gate's PlayAnimOnClick.
        volume.AddComponent<Rigidbody>().isKinematic = true;
        volume.AddComponent<SendMessageUpTrigger>().methodName = "OnClick";

        // A human whose first wound rings an alarm.
        Animation alarm = new GameObject("alarm").AddComponent<Animation>();
        alarm.AddClip(MissionScene.Clip("alarm_ring", 3f, WrapMode.Loop), "alarm_ring");
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 6f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        GameObject events = new GameObject("mission_events");
        events.SetActive(false);
        ActionOnEvent onWound = MissionScene.Child(events, "on_wound").AddComponent<ActionOnEvent>();
        onWound.eventSourceUnit = human.gameObject;
        onWound.doDamageTakenEvent = onWound.animateOnEvent = true;
        onWound.objectToAnimate = alarm;
        onWound.animationName = "alarm_ring";
        // Activated only after the ActionOnEvent's source, flags and animation fields are set.
        events.SetActive(true);

        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        EngineHost.Step(2);
        Assert.False(alarm.isPlaying);
        // The zombie's first hit on the human must start the looping alarm.
        Assert.True(EngineHost.RunUntil(() => human.Health < human.MaxHealth, 10f));
        Assert.True(alarm.IsPlaying("alarm_ring"));

        human.transform.position = volume.transform.position;
        EngineHost.Step(2);
        Assert.False(gateAnim.isPlaying);   // a human counts only as a meatsack
        // The human is removed before the zombie enters, so the gate can only be opened by the
        // zombie.
        human.Destroy();
        zombie.transform.position = volume.transform.position;
        EngineHost.Step(2);
        Assert.True(gateAnim.IsPlaying("gate_open"));
        zombie.transform.position = Vector3.zero;
        // One second is longer than the 0.5 s gate clip, so a second opening on re-entry would
        // show as playing.
        EngineHost.Run(1f);
        zombie.transform.position = volume.transform.position;
        EngineHost.Step(2);
        Assert.False(gateAnim.isPlaying);   // only once
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EventsOnAModelOutsideAUnitDoNothing()
    {
        // A scene prop's model, whose clip carries unit events, and an event action on a root object.
        GameObject model = MissionScene.Child(new GameObject("statue"), "statue_model");
        // The clip carries the eyeball, footstep and melee tracer events on a model with no unit
        // above it.
        model.AddComponent<Animation>().AddClip(MissionScene.Clip("idle", 0.5f, WrapMode.Once,
            MissionScene.Event(0.1f, "DoEyeballAttack"), MissionScene.Event(0.2f, "DoFootstepL"), MissionScene.Event(0.3f, "StartMeleeTracer")), "idle");
        model.AddComponent<AnimEventControl>();
        // This ActionOnEvent has no source unit set.
        new GameObject("on_event").AddComponent<ActionOnEvent>();
        EngineHost.Step();
        model.animation.Play("idle");
        // Half a second covers all three events at 0.1, 0.2 and 0.3 s; the test passes only if
        // none of them throws.
        EngineHost.Run(0.5f);
        Assert.Empty(EngineHost.Exceptions);
    }
}
