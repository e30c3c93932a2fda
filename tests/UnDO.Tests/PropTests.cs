// Job 25: world props: destructibles, doors, landmines, explosives, roofs, tree swap.
using UnityEngine;
using Xunit;

public class PropTests : GameTest
{
    /// <summary>
    /// Turns go into a destructible prop with the given health. enable lists the objects the
    /// Destructible switches on when the prop is destroyed. destroyObjects is set to an empty array
    /// rather than left null.
    /// </summary>
    static BaseCharacter Prop(GameObject go, int health, params GameObject[] enable)
    {
        BaseCharacter prop = go.AddComponent<BaseCharacter>();
        prop.Health = prop.MaxHealth = health;
        Destructible destructible = prop.gameObject.AddComponent<Destructible>();
        destructible.enableObjects = enable;
        destructible.destroyObjects = new GameObject[0];
        return prop;
    }

    /// <summary>
    /// Builds a trigger box at the given point. The kinematic Rigidbody lets Unity report trigger
    /// contacts while physics never moves the box.
    /// </summary>
    static GameObject Volume(string name, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    [Fact]
    public void HumanSetsOffALandmineWhoseBlastHurtsIt()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        TreeSwapper tree = new GameObject("tree").AddComponent<TreeSwapper>();
        tree.treeMeshLeaves = MissionScene.Child(tree.gameObject, "leaves_mesh");
        tree.treeBillboardLeaves = MissionScene.Child(tree.gameObject, "leaves_billboard");
        // The billboard leaves start hidden. After a second of play the test expects the swapper
        // to have shown them and hidden the mesh leaves.
        tree.treeBillboardLeaves.SetActive(false);

        // The landmine: a glow that blinks, and the blast that its destruction enables.
        GameObject blast = new GameObject("blast");
        // The blast starts inactive, so detonateOnEnable can only fire when the mine's destruction
        // enables it.
        blast.SetActive(false);
        Explosive explosive = blast.AddComponent<Explosive>();
        explosive.detonateOnEnable = true;
        explosive.damage = 50;
        // The blast damages only colliders on the humans layer. The landmine's own layerMask uses
        // the same bit, so only humans set it off.
        explosive.layerMask = 1 << MissionScene.LayerHumans;
        explosive.explosionEffectPrefab = MissionScene.EffectPrefab("explosion");
        BaseCharacter mine = Prop(new GameObject("landmine"), 10, blast);
        GameObject glow = MissionScene.Child(mine.gameObject, "glow");
        glow.SetActive(false);
        // Parented after Prop is built, so the blast sits under the mine at z = 10.
        blast.transform.parent = mine.transform;
        mine.transform.position = new Vector3(0f, 0f, 10f);
        Landmine landmine = mine.gameObject.AddComponent<Landmine>();
        landmine.glowObject = glow;
        landmine.layerMask = 1 << MissionScene.LayerHumans;

        // At z = 14, 4 m from the mine, the human leaves the glow off for the whole first second.
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 14f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Run(1f);
        Assert.False(tree.treeMeshLeaves.activeSelf);
        Assert.True(tree.treeBillboardLeaves.activeSelf);
        Assert.False(glow.activeSelf);

        // Moving the human to 0.5 m from the mine starts the countdown.
        human.transform.position = new Vector3(0.5f, 0f, 10f);
        Assert.True(EngineHost.RunUntil(() => glow.activeSelf, 0.5f));   // the countdown blinks
        // The test waits for the blast object to be destroyed once it has detonated.
        Assert.True(EngineHost.RunUntil(() => blast == null, 2f));
        // A health of 10 shows that the 50-damage blast reached the human.
        Assert.Equal(10, human.Health);
        // The explosion effect prefab leaves a particle system in the scene.
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Assert.Empty(EngineHost.Exceptions);

        // Quitting through the exit button shows the mesh leaves again.
        EngineHost.Send(new GameObject("exit", typeof(ExitGameOnClick)), "OnClick", null);
        Assert.True(tree.treeMeshLeaves.activeSelf);
        Assert.False(tree.treeBillboardLeaves.activeSelf);
    }

    [Fact]
    public void AnExplosiveThatDetonatesOnEnableExplodesOnce()
    {
        // The object starts inactive so that enabling it is what detonates it. destroyOnDetonate
        // is false so the object survives, and any second detonation during the 1 s run would be
        // counted.
        GameObject blast = new GameObject("blast");
        blast.SetActive(false);
        Explosive explosive = blast.AddComponent<Explosive>();
        explosive.detonateOnEnable = true;
        explosive.destroyOnDetonate = false;
        explosive.explosionEffectPrefab = MissionScene.EffectPrefab("explosion");
        int explosions = 0;
        explosive.ExplosionHappened += () => explosions++;
        blast.SetActive(true);
        EngineHost.Run(1f);
        Assert.Equal(1, explosions);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DoorOpensForHumansLetsZombiesThroughWhileOpenAndForGoodOnceBroken()
    {
        // Nav mesh layer 3 is named door_layer01, so its bit in a walkable mask is 1 << 3 = 8. The
        // door sits below an object of that name.
        EngineHost.DefineNavMeshLayer(3, "door_layer01");
        MissionScene.Mission mission = MissionScene.BuildBase();
        // The door: below an object named for its nav mesh layer, with a trigger volume and clips.
        GameObject volume = Volume("door", new Vector3(0f, 0f, 20f), new Vector3(3f, 2f, 3f));
        volume.transform.parent = new GameObject("door_layer01").transform;
        BaseCharacter door = Prop(volume, 100);
        door.decayTime = 0f;
        door.gameObject.AddComponent<DoorController>();
        Animation anim = door.gameObject.AddComponent<Animation>();
        // The door is expected to play these clips by name: open when a human enters, close when
        // it leaves, rattle on damage.
        foreach (string clip in new[] { "door_open", "door_close", "door_rattle" })
            anim.AddClip(MissionScene.Clip(clip, 0.5f, WrapMode.Once), clip);

        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, new Vector3(-20f, 0f, 0f), true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(20f, 0f, 0f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        NavMeshAgent zombieNav = zombie.GetComponent<NavMeshAgent>(), humanNav = human.GetComponent<NavMeshAgent>();
        EngineHost.Step(2);
        // A mask of 1 | 8 = 9 is the default area plus the door layer's bit.
        Assert.Equal(1 | 8, humanNav.walkableMask);   // humans pass the door
        Assert.Equal(1, zombieNav.walkableMask);

        human.transform.position = volume.transform.position;
        EngineHost.Step(2);
        Assert.True(anim.IsPlaying("door_open"));
        Assert.Equal(1 | 8, zombieNav.walkableMask);   // while it is open, zombies too
        human.transform.position = new Vector3(20f, 0f, 0f);
        EngineHost.Step(2);
        Assert.True(anim.IsPlaying("door_close"));
        Assert.Equal(1, zombieNav.walkableMask);

        human.transform.position = volume.transform.position;   // a human that dies in the doorway does not hold it open
        EngineHost.Step(2);
        human.Destroy();
        EngineHost.Step(2);
        Assert.Equal(1, zombieNav.walkableMask);

        // The first 40-point hit leaves the 100-health door standing and only rattles it. The
        // 60-point hit then brings it to 0, after which zombies keep bit 8 for good.
        door.DoDamage(new UnDO.WeaponHit(40, null, door, zombie));
        Assert.True(anim.IsPlaying("door_rattle"));
        door.DoDamage(new UnDO.WeaponHit(60, null, door, zombie));
        EngineHost.Step(2);
        Assert.Equal(1 | 8, zombieNav.walkableMask);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RoofHidesWhileThePlayersZombieIsInsideAndShowsAgainAfterTheDelay()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject roof = new GameObject("roof");
        // A transparent material lets FadeEffect change the colour's alpha, which the asserts read
        // as 0 for hidden and 1 for shown.
        roof.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
        roof.AddComponent<FadeEffect>();
        RoofTriggerController controller = roof.AddComponent<RoofTriggerController>();
        // Timeline: the zombie leaves at t = 1. At t = 2 it has been gone 1 s, inside the 2 s hide
        // delay, so the roof stays hidden. At t = 4 it has been gone 3 s, past the 2 s delay plus
        // the 0.5 s fade, so the roof is shown.
        controller.fadeTimer = 0.5f;
        controller.hideDelay = 2f;
        GameObject house = Volume("house", new Vector3(0f, 0f, 20f), new Vector3(6f, 4f, 6f));
        house.AddComponent<RoofTrigger>().roofs.Add(roof);
        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        // Two steps let the zombie settle before it is moved into the house.
        EngineHost.Step(2);

        zombie.transform.position = house.transform.position;
        EngineHost.Run(1f);
        Assert.Equal(0f, roof.renderer.material.color.a);
        zombie.transform.position = Vector3.zero;
        EngineHost.Run(1f);
        Assert.Equal(0f, roof.renderer.material.color.a);   // still hidden within the delay
        EngineHost.Run(2f);
        Assert.Equal(1f, roof.renderer.material.color.a);
        Assert.Empty(EngineHost.Exceptions);
    }
}
