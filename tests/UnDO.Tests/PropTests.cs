// Job 25: world props: destructibles, doors, landmines, explosives, roofs, tree swap.
using UnityEngine;
using Xunit;

public class PropTests : GameTest
{
    static BaseCharacter Prop(string name, Vector3 position, int health)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BaseCharacter character = go.AddComponent<BaseCharacter>();
        character.Health = character.MaxHealth = health;
        return character;
    }

    [Fact]
    public void HumanSetsOffALandmineWhoseBlastHurtsIt()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject tree = new GameObject("tree");
        TreeSwapper swapper = tree.AddComponent<TreeSwapper>();
        swapper.treeMeshLeaves = MissionScene.Child(tree, "leaves_mesh");
        swapper.treeBillboardLeaves = MissionScene.Child(tree, "leaves_billboard");
        swapper.treeBillboardLeaves.SetActive(false);

        // The landmine prop: its model, a glow that blinks, and the blast that its destruction enables.
        BaseCharacter mine = Prop("landmine", new Vector3(0f, 0f, 10f), 10);
        GameObject model = MissionScene.Child(mine.gameObject, "landmine_model");
        GameObject glow = MissionScene.Child(mine.gameObject, "glow");
        glow.SetActive(false);
        GameObject blast = MissionScene.Child(mine.gameObject, "blast");
        blast.transform.localPosition = Vector3.zero;
        blast.SetActive(false);
        Explosive explosive = blast.AddComponent<Explosive>();
        explosive.detonateOnEnable = true;
        explosive.damage = 50;
        explosive.layerMask = 1 << MissionScene.LayerHumans;
        explosive.explosionEffectPrefab = MissionScene.EffectPrefab("explosion");
        Destructible destructible = mine.gameObject.AddComponent<Destructible>();
        destructible.enableObjects = new[] { blast };
        destructible.destroyObjects = new[] { model };
        Landmine landmine = mine.gameObject.AddComponent<Landmine>();
        landmine.glowObject = glow;
        landmine.layerMask = 1 << MissionScene.LayerHumans;
        bool destroyed = false;
        destructible.DestructEvent += d => destroyed = true;

        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 14f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(2);
        Assert.False(swapper.treeMeshLeaves.activeSelf);
        Assert.True(swapper.treeBillboardLeaves.activeSelf);
        EngineHost.Run(1f);
        Assert.False(glow.activeSelf);

        human.transform.position = new Vector3(0.5f, 0f, 10f);
        Assert.True(EngineHost.RunUntil(() => glow.activeSelf, 0.5f));   // the countdown blinks
        Assert.True(EngineHost.RunUntil(() => destroyed, 2f));
        EngineHost.Step();
        Assert.Equal(10, human.Health);
        Assert.True(model == null);
        Assert.True(blast == null);
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DoorOpensForHumansLetsZombiesThroughWhileOpenAndForGoodOnceBroken()
    {
        const int doorLayer = 3, doorBit = 1 << doorLayer;
        EngineHost.DefineNavMeshLayer(doorLayer, "door_layer01");
        MissionScene.Mission mission = MissionScene.BuildBase();
        mission.ZombiePrefab.GetComponent<NavMeshAgent>().walkableMask = 1;
        mission.HumanPrefab.GetComponent<NavMeshAgent>().walkableMask = 1;

        // The door as the scene holds it: below an object named for its nav mesh layer, with a
        // trigger volume, health, and a model with its clips.
        GameObject doorLayerObj = new GameObject("door_layer01");
        BaseCharacter door = Prop("door", Vector3.zero, 100);
        door.transform.parent = doorLayerObj.transform;
        door.transform.position = new Vector3(0f, 0f, 20f);
        door.decayTime = 0f;
        BoxCollider volume = door.gameObject.AddComponent<BoxCollider>();
        volume.isTrigger = true;
        volume.size = new Vector3(3f, 2f, 3f);
        door.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Destructible destructible = door.gameObject.AddComponent<Destructible>();
        destructible.destroyObjects = new GameObject[0];
        destructible.enableObjects = new GameObject[0];
        door.gameObject.AddComponent<DoorController>();
        GameObject doorModel = MissionScene.Child(door.gameObject, "door_model");
        Animation anim = doorModel.AddComponent<Animation>();
        foreach (string clip in new[] { "door_open", "door_close", "door_rattle" })
            anim.AddClip(MissionScene.Clip(clip, 0.5f, WrapMode.Once), clip);

        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, new Vector3(-20f, 0f, 0f), true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(20f, 0f, 0f), false);
        human.gameObject.AddComponent<UnitRegistration>();
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        NavMeshAgent zombieNav = zombie.GetComponent<NavMeshAgent>(), humanNav = human.GetComponent<NavMeshAgent>();
        EngineHost.Step(2);
        Assert.Equal(1 | doorBit, humanNav.walkableMask);   // humans pass the door
        Assert.Equal(1, zombieNav.walkableMask);

        human.transform.position = door.transform.position;
        EngineHost.Step(2);
        Assert.True(anim.IsPlaying("door_open"));
        Assert.Equal(1 | doorBit, zombieNav.walkableMask);   // while it is open, zombies too
        human.transform.position = new Vector3(20f, 0f, 0f);
        EngineHost.Step(2);
        Assert.True(anim.IsPlaying("door_close"));
        Assert.Equal(1, zombieNav.walkableMask);

        // A human that dies in the doorway does not hold it open.
        human.transform.position = door.transform.position;
        EngineHost.Step(2);
        human.Destroy();
        EngineHost.Step(2);
        Assert.True(anim.IsPlaying("door_close"));
        Assert.Equal(1, zombieNav.walkableMask);

        // Damage rattles it; once it is broken, the way stays open to all.
        door.DoDamage(new UnDO.WeaponHit(40, null, door, zombie));
        Assert.True(anim.IsPlaying("door_rattle"));
        door.DoDamage(new UnDO.WeaponHit(60, null, door, zombie));
        EngineHost.Step(2);
        Assert.Equal(1 | doorBit, zombieNav.walkableMask);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RoofHidesWhileThePlayersZombieIsInsideAndShowsAgainAfterTheDelay()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject roof = new GameObject("roof");
        roof.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
        roof.AddComponent<FadeEffect>();
        RoofTriggerController controller = roof.AddComponent<RoofTriggerController>();
        controller.fadeTimer = 0.5f;
        controller.hideDelay = 2f;
        GameObject house = new GameObject("house_trigger");
        house.transform.position = new Vector3(0f, 0f, 20f);
        BoxCollider volume = house.AddComponent<BoxCollider>();
        volume.isTrigger = true;
        volume.size = new Vector3(6f, 4f, 6f);
        house.AddComponent<Rigidbody>().isKinematic = true;
        house.AddComponent<RoofTrigger>().roofs.Add(roof);

        BaseCharacter zombie = MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(10f, 0f, 0f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Step(2);
        human.transform.position = house.transform.position;   // a human does not lift the roof
        EngineHost.Run(1f);
        Assert.Equal(1f, roof.renderer.material.color.a);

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
