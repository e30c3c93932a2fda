using System.Collections.Generic;
using UnityEngine;
using UnDO;

/// <summary>
/// Builds, in code, what the game's scene and prefab files hold: the project's layers, the unit
/// prefabs (models, clips with their events, weapons) and a mission scene. The start plays it;
/// the tests build their scenes from the same parts.
/// </summary>
public static class MissionScene
{
    // The project's layers, as its settings name them.
    public const int LayerBlocking = 8, LayerNoControl = 9, LayerHumans = 10, LayerIgnoreBullets = 11,
        LayerFlesh = 12, LayerUI = 14, LayerZombies = 19;

    public static void DefineLayers()
    {
        EngineHost.DefineLayer(LayerBlocking, "Blocking");
        EngineHost.DefineLayer(LayerNoControl, "nocontrol");
        EngineHost.DefineLayer(LayerHumans, "Humans");
        EngineHost.DefineLayer(LayerIgnoreBullets, "IgnoreBullets");
        EngineHost.DefineLayer(LayerFlesh, "Flesh");
        EngineHost.DefineLayer(LayerUI, "UI");
        EngineHost.DefineLayer(LayerZombies, "Zombies");
    }

    public static AnimationClip Clip(string name, float length, WrapMode wrapMode, params AnimationEvent[] events)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        foreach (AnimationEvent e in events) clip.AddEvent(e);
        return clip;
    }

    public static AnimationEvent Event(float time, string functionName)
    {
        return new AnimationEvent { time = time, functionName = functionName };
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>A particle effect prefab that plays once for its duration.</summary>
    public static ParticleSystem EffectPrefab(string name)
    {
        ParticleSystem ps = null;
        EngineHost.Prefab(name, go => { ps = go.AddComponent<ParticleSystem>(); ps.duration = 0.5f; ps.loop = false; });
        return ps;
    }

    /// <summary>
    /// A unit as the game's unit prefabs hold it: the character, its agent and senses on the root,
    /// one LOD model with its clips and bones, and a melee weapon two levels below the root.
    /// </summary>
    public static GameObject UnitPrefab(string name, bool zombie, int health, int damage)
    {
        return EngineHost.Prefab(name, root =>
        {
            root.layer = zombie ? LayerZombies : LayerHumans;
            root.tag = zombie ? "Zombie" : "Human";
            CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.radius = 0.4f;
            capsule.height = 2f;
            NavMeshAgent agent = root.AddComponent<NavMeshAgent>();
            agent.radius = 0.4f;
            agent.angularSpeed = 360f;
            agent.acceleration = 20f;
            agent.enabled = false;

            // The model: clips and their events, and the bones that weapons and effects look for.
            GameObject model = Child(root, name + "_lod0");
            Animation animation = model.AddComponent<Animation>();
            animation.AddClip(Clip("alert_01_unity", 2f, WrapMode.Loop), "alert_01_unity");
            animation.AddClip(Clip("run_noZ_slow_unity", 1f, WrapMode.Loop), "run_noZ_slow_unity");
            animation.AddClip(Clip("attack_swipe_medium_unity", 0.8f, WrapMode.Once,
                Event(0.4f, "DoAttack"), Event(0.78f, "DoPlayIdleCombat")), "attack_swipe_medium_unity");
            animation.AddClip(Clip("die_backward01_unity", 1.5f, WrapMode.Once), "die_backward01_unity");
            animation.clip = animation.GetClip("alert_01_unity");
            model.AddComponent<AnimEventControl>();
            GameObject hips = Child(model, "Hips");
            Child(Child(hips, "Spine2"), "RightHand");
            Child(hips, "LeftHand");

            root.AddComponent<NavBehavior>();
            BaseCharacter character = root.AddComponent<BaseCharacter>();
            character.Health = character.MaxHealth = health;
            character.decayTime = 3f;
            character.targetedParticleSystemPrefab = EffectPrefab(name + "_targeted");
            SimpleLOD lod = root.AddComponent<SimpleLOD>();
            lod.lodModels = new GameObject[] { model };
            lod.lodDistances = new float[0];
            ZombieAnimationSynchronizer animator = root.AddComponent<ZombieAnimationSynchronizer>();
            animator.deathAnimations = new List<AnimationClip> { animation.GetClip("die_backward01_unity") };

            GameObject weaponHolder = Child(root, "weapons");
            MeleeWeapon weapon = Child(weaponHolder, zombie ? "claws" : "fists").AddComponent<MeleeWeapon>();
            weapon.damage = damage;
            weapon.range = 1.5f;
            weapon.attackDelay = 1f;
            weapon.criticalHitPercentage = 0f;
            weapon.stunPercentage = 0f;
            CombatBehavior combat = root.AddComponent<CombatBehavior>();
            combat.weapons = new List<BaseWeapon> { weapon };
            combat.animAttackOnly = true;   // the attack clip's DoAttack event lands the blow

            root.AddComponent<CombatAgent>();
            SenseEnemies sense = root.AddComponent<SenseEnemies>();
            sense.enemyLayers = 1 << (zombie ? LayerHumans : LayerZombies);
            sense.searchRange = 12f;
            UnitProfile profile = root.AddComponent<UnitProfile>();
            profile.type = zombie ? UnitProfile.UnitType.Zombie : UnitProfile.UnitType.Human;
            if (zombie)
            {
                root.AddComponent<Commandable>();
            }
        });
    }

    public static GameObject ZombiePrefab() { return UnitPrefab("zombie_unit", true, 100, 25); }

    public static GameObject HumanPrefab() { return UnitPrefab("civilian_unit", false, 60, 5); }

    /// <summary>The RTS camera rig that the player manager spawns as the player object.</summary>
    public static GameObject PlayerPrefab()
    {
        return EngineHost.Prefab("rts_player", root =>
        {
            RtsPCInput input = root.AddComponent<RtsPCInput>();
            input.selectionTemplateSmall = EffectPrefab("selection_small");
            input.selectionTemplateLarge = EffectPrefab("selection_large");
            input.selectionIndicatorTemplate = EffectPrefab("selection_indicator");
            input.moveTemplateSmall = EffectPrefab("move_small");
            input.moveTemplateLarge = EffectPrefab("move_large");
            RtsPCCamera rig = root.AddComponent<RtsPCCamera>();
            GameObject cameraObj = Child(root, "CameraPlayer");
            cameraObj.tag = "MainCamera";
            cameraObj.transform.localPosition = new Vector3(0f, 20f, -12f);
            cameraObj.transform.localRotation = Quaternion.Euler(55f, 0f, 0f);
            rig.mCamera = cameraObj.AddComponent<Camera>();
        });
    }

    /// <summary>What a built mission holds, for the start and the tests.</summary>
    public class Mission
    {
        public RtsPlayerManager PlayerManager;
        public GameObject ZombiePrefab, HumanPrefab;
        public List<BaseCharacter> Zombies = new List<BaseCharacter>();
        public List<BaseCharacter> Humans = new List<BaseCharacter>();
        public bool? Result;
    }

    /// <summary>
    /// The scene objects every mission has: the ground, level_info, the PlayerManager object (with
    /// the RTS player manager, the HUD and the goal manager) and the NetworkManager.
    /// </summary>
    public static Mission BuildBase()
    {
        DefineLayers();
        EngineHost.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        Mission mission = new Mission();
        mission.ZombiePrefab = ZombiePrefab();
        mission.HumanPrefab = HumanPrefab();

        GameObject ground = new GameObject("ground");
        BoxCollider box = ground.AddComponent<BoxCollider>();
        box.size = new Vector3(200f, 1f, 200f);
        box.center = new Vector3(0f, -0.5f, 0f);

        GameObject levelInfo = new GameObject("level_info");
        LevelInfo info = levelInfo.AddComponent<LevelInfo>();
        info.endGameOnNoZombies = true;

        GameObject manager = new GameObject("PlayerManager");
        manager.SetActive(false);
        mission.PlayerManager = manager.AddComponent<RtsPlayerManager>();
        mission.PlayerManager.rtsPlayerPrefab = PlayerPrefab();
        mission.PlayerManager.zombiePrefab = mission.ZombiePrefab;
        RtsHUD hud = manager.AddComponent<RtsHUD>();
        hud.unitIconPrefab = EngineHost.Prefab("unit_icon", icon =>
        {
            icon.AddComponent<UISprite>();
            icon.AddComponent<UnitIconHandler>();
        });
        hud.unitIconsGrid = Child(manager, "unit_icons").AddComponent<UIGrid>();
        manager.AddComponent<GoalManager>();
        manager.SetActive(true);
        mission.PlayerManager.MissionEnded += success => mission.Result = success;

        new GameObject("NetworkManager").AddComponent<NetworkManager>();
        return mission;
    }

    /// <summary>Places a unit as a scene would: a copy of the prefab at a position.</summary>
    public static BaseCharacter Place(GameObject prefab, Vector3 position, bool controlled)
    {
        GameObject unit = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
        if (controlled)
        {
            unit.AddComponent<UnitRegistration>().controlled = true;
        }
        return unit.GetComponent<BaseCharacter>();
    }

    /// <summary>
    /// The mission: the player's zombies at the bus stop, civilians across the street, and the goal
    /// of killing every human, which ends the mission.
    /// </summary>
    public static Mission Build(int zombies, int humans)
    {
        Mission mission = BuildBase();
        for (int i = 0; i < zombies; i++)
            mission.Zombies.Add(Place(mission.ZombiePrefab, new Vector3(-4f + 2f * i, 0f, 0f), true));
        for (int i = 0; i < humans; i++)
            mission.Humans.Add(Place(mission.HumanPrefab, new Vector3(-3f + 3f * i, 0f, 8f), false));

        GameObject goals = new GameObject("goals");
        GoalKillAllHumans goal = goals.AddComponent<GoalKillAllHumans>();
        goal.title = "Kill all humans";
        goal.endMissionOnCompletion = true;
        goal.activateOnEnable = true;
        return mission;
    }
}
