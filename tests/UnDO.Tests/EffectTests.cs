// Job 28: visual effects and LOD models.
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void LodModelsFollowTheCameraAndSceneEffectsRun()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();

        // The zombie gets a second, coarser model shown past 40 m from the camera.
        GameObject lod0 = mission.ZombiePrefab.transform.GetChild(0).gameObject;
        // The copy takes lod0's clips by name so that the animation can go on after the switch. It
        // also gets Hips/RightHand so that bone lookups on it succeed.
        GameObject lod1 = EngineHost.Prefab("zombie_unit_lod1", model =>
        {
            Animation anim = model.AddComponent<Animation>();
            foreach (AnimationState state in lod0.animation) anim.AddClip(state.clip, state.name);
            model.AddComponent<AnimEventControl>();
            MissionScene.Child(MissionScene.Child(model, "Hips"), "RightHand");
        });
        lod1.transform.parent = mission.ZombiePrefab.transform;
        SimpleLOD lod = mission.ZombiePrefab.GetComponent<SimpleLOD>();
        lod.lodModels = new[] { lod0, lod1 };
        // A single distance splits the two models: lod0 is shown under 40 m and lod1 beyond it.
        lod.lodDistances = new[] { 40f };

        // A river whose texture scrolls, smoke that starts already formed in the transparent queue,
        // and a blast that cleans itself up.
        GameObject river = new GameObject("river");
        river.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        river.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.5f, 0f);
        GameObject smoke = new GameObject("smoke");
        ParticleSystem smokeParticles = smoke.AddComponent<ParticleSystem>();
        smokeParticles.loop = true;
        smoke.AddComponent<Renderer>().material = new Material(Shader.Find("Particles/Additive"));
        // SimulateEffect runs the looping smoke 2 s ahead, so it is already alive on the first
        // checked frame.
        smoke.AddComponent<SimulateEffect>().timeToSimulate = 2f;
        smoke.AddComponent<SetRenderQueue>();
        GameObject blast = new GameObject("blast");
        ParticleSystem blastParticles = blast.AddComponent<ParticleSystem>();
        // A duration of 0.2 s plus a particle lifetime of 0.3 s ends the blast after about 0.5 s.
        // That is well within the later 1 s run, by which time ParticlesControl must have
        // destroyed it.
        blastParticles.duration = 0.2f;
        blastParticles.loop = false;
        blastParticles.startLifetime = 0.3f;
        blast.AddComponent<ParticlesControl>();

        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        GameObject near = zombie.transform.GetChild(0).gameObject, far = zombie.transform.Find("zombie_unit_lod1").gameObject;
        EngineHost.Step(2);
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);
        Assert.True(smokeParticles.IsAlive());
        // 3000 is Unity's transparent render queue.
        Assert.Equal(3000, smoke.renderer.material.renderQueue);

        // 80 m is twice the 40 m threshold, so lod1 must take over.
        zombie.transform.position = new Vector3(0f, 0f, 80f);
        EngineHost.Step(2);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        Assert.True(far.animation.isPlaying);   // the clip goes on on the model now shown
        Assert.Same(far.transform.Find("Hips/RightHand"), zombie.GetComponent<SimpleLOD>().FindTransformOnCurrentLODModel("RightHand"));

        EngineHost.Run(1f);
        // At 0.5 per second for 1 s, the offset nears 0.5. The bound of 0.45 leaves slack for
        // frame timing.
        Assert.True(river.renderer.material.GetTextureOffset("_MainTex").x > 0.45f);
        Assert.True(blast == null);

        // A menu panel doubles on a large tablet screen.
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        EngineHost.SetScreenSize(2048, 1536);
        GameObject panel = new GameObject("menu_panel");
        panel.transform.localScale = new Vector3(1f, 1.5f, 3f);
        panel.AddComponent<UpScale2X>();
        EngineHost.Step();
        // x and y double, from 1 and 1.5 to 2 and 3, while z becomes 1 instead of 6.
        Assert.Equal(new Vector3(2f, 3f, 1f), panel.transform.localScale);
        Assert.Empty(EngineHost.Exceptions);
    }
}
