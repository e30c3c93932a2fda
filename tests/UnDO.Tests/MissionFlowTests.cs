/*
 * Plays mission 2 from its intro to its result and checks the rewards and unlocks that follow.
 * BuildMission02 assembles the scene objects the flow needs and keeps each object inactive until
 * its fields are wired, because components on an inactive object start only when it is activated.
 * The tests wait for the intro clip to raise the start popup, click start, and run until the
 * mission's Result is set. They then check the brains in the game session and the PlayerPrefs keys
 * for the next mission. Play reuses this setup to force a win or a defeat, and the replay test
 * runs it three times across EngineHost.Reset.
 */
using UnityEngine;
using Xunit;

// Job 14: mission flow: intro, start, end popup, bonuses, level complete, next mission unlocked.
public class MissionFlowTests : GameTest
{
    /// <summary>
    /// References to the built scene that the tests inspect while and after running it.
    /// </summary>
    class Flow
    {
        public MissionScene.Mission Mission;
        public MissionIntro Intro;
        public GameObject IntroCamera, Popup, StartButton;
        public Camera HudCamera;
        public AudioSource Song;
    }

    /// <summary>
    /// Mission 2 as its scene holds it: the game session and sound manager carried over from the
    /// menus, an intro camera whose clip raises the start popup, the bonuses, and a success popup
    /// that is the level-complete screen.
    /// </summary>
    static Flow BuildMission02(int humans)
    {
        // Set before any session object is created, so anything that reads the level name during
        // start-up sees mission 2.
        EngineHost.LevelName = "mission02_SmallTown";
        Flow flow = new Flow();
        GameObject session = EngineHost.Prefab("game_session", go => go.AddComponent<GameSessionManager>());
        GameObject initializer = new GameObject("GameSessionInitializer");
        // Kept inactive until gameSessionPrefab is set, so the initializer already has the prefab
        // when its start-up runs on SetActive(true).
        initializer.SetActive(false);
        initializer.AddComponent<GameSessionInitializer>().gameSessionPrefab = session.GetComponent<GameSessionManager>();
        initializer.SetActive(true);
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        flow.Song = new GameObject("StreamingSong").AddComponent<AudioSource>();
        // A 60 s clip gives the song a length; the start test expects it to be playing once the
        // mission starts.
        flow.Song.clip = new AudioClip { name = "mission02_music", length = 60f };

        flow.Mission = MissionScene.Build(2, humans);
        LevelInfo info = GameObject.Find("level_info").GetComponent<LevelInfo>();
        // 10 brains for the win; the kill bonus adds 5, and with the session's 20 that makes the
        // 35 checked after a win.
        info.brainsAwarded = 10;
        info.missionSuccessPopupPrefab = EngineHost.Prefab("mission02_complete_popup", go => go.AddComponent<Mission02_Complete>());
        info.missionFailedPopupPrefab = EngineHost.Prefab("mission_failed_popup", go => { });

        GameObject bonuses = new GameObject("bonuses");
        bonuses.SetActive(false);
        bonuses.AddComponent<MissionBonusManager>();
        MissionBonus killBonus = MissionScene.Child(bonuses, "bonus_no_survivors").AddComponent<MissionBonus>();
        killBonus.goal = killBonus.gameObject.AddComponent<GoalKillUnits>();
        ((GoalKillUnits)killBonus.goal).unitsToKill = flow.Mission.Humans.ToArray();
        killBonus.goal.isBonus = true;
        killBonus.brainsAwarded = 5;
        MissionBonus lookBonus = MissionScene.Child(bonuses, "bonus_sightseeing").AddComponent<MissionBonus>();
        lookBonus.goal = lookBonus.gameObject.AddComponent<GoalMoveCameraToLocation>();
        // Its target lies far off at (200, 0, 200) and no test moves the camera there, so its 7
        // brains never appear in the totals.
        lookBonus.goal.transform.position = new Vector3(200f, 0f, 200f);
        lookBonus.brainsAwarded = 7;
        bonuses.SetActive(true);

        GameObject introObject = new GameObject("mission02");
        introObject.SetActive(false);
        flow.Intro = introObject.AddComponent<MissionIntro>();
        flow.IntroCamera = flow.Intro.introCamera = new GameObject("intro_camera");
        flow.IntroCamera.AddComponent<Camera>();
        flow.IntroCamera.AddComponent<AudioListener>();
        Animation intro = flow.IntroCamera.AddComponent<Animation>();
        intro.AddClip(MissionScene.Clip("mission02_introCamera", 6f, WrapMode.ClampForever,
            MissionScene.Event(1f, "DoMissionPopup01")), "mission02_introCamera");
        intro.clip = intro.GetClip("mission02_introCamera");
        intro.playAutomatically = true;
        flow.IntroCamera.AddComponent<AnimEventControl>();
        flow.Popup = flow.Intro.popup01 = new GameObject("popup01");
        flow.Popup.AddComponent<Animation>().AddClip(MissionScene.Clip("OutBottom", 0.5f, WrapMode.Once), "OutBottom");
        flow.StartButton = MissionScene.Child(flow.Popup, "start_button");
        flow.StartButton.AddComponent<MissionStartButton>();
        // Hidden, so only the intro's event can show it.
        flow.Popup.SetActive(false);
        flow.HudCamera = flow.Intro.hudCamera = new GameObject("hud_camera").AddComponent<Camera>();
        // The HUD camera and its UI input start disabled; the start test expects the start click
        // to enable the camera.
        flow.HudCamera.gameObject.AddComponent<UICamera>().enabled = false;
        flow.HudCamera.enabled = false;
        introObject.SetActive(true);
        return flow;
    }

    [Fact]
    public void IntroStartWinBonusesAndTheNextMissionUnlocked()
    {
        Flow flow = BuildMission02(2);
        EngineHost.Step(3);
        // No player object exists until the start button is clicked.
        Assert.Null(flow.Mission.PlayerManager.GetPlayerObject());
        Assert.False(flow.Popup.activeSelf);

        Assert.True(EngineHost.RunUntil(() => flow.Popup.activeSelf, 3f));
        Assert.False(flow.Mission.Result.HasValue);
        EngineHost.Send(flow.StartButton, "OnClick", null);
        EngineHost.Step();
        Assert.NotNull(flow.Mission.PlayerManager.GetPlayerObject());
        // Unity's overloaded == reports a destroyed object as null while Assert.Null would not,
        // and the start click destroys the intro camera.
        Assert.True(flow.IntroCamera == null);
        Assert.True(flow.HudCamera.enabled);
        Assert.True(flow.Song.isPlaying);

        Assert.True(EngineHost.RunUntil(() => flow.Mission.Result.HasValue, 60f));
        Assert.True(flow.Mission.Result.Value);
        EngineHost.Step(2);
        Assert.NotNull(Object.FindObjectOfType(typeof(Mission02_Complete)));
        // 20 the session held, plus 10 for the win, plus 5 for the kill bonus; the sightseeing
        // bonus is not earned.
        Assert.Equal(20 + 10 + 5, GameSessionManager.Instance.getBrains());
        Assert.Equal("true", PlayerPrefs.GetString("UnlockedMissions.mission03_PoliceStation"));
        Assert.Equal("mission03_PoliceStation", PlayerPrefs.GetString("DefaultMission"));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>Skips to the popup, starts, and plays to the end: a win, or a defeat with every zombie killed.</summary>
    static bool Play(bool win)
    {
        Flow flow = BuildMission02(1);
        // A game-over goal that ends the mission as a failure, used for the defeat path.
        GoalGameOver gameOver = GameObject.Find("goals").AddComponent<GoalGameOver>();
        gameOver.endMissionOnCompletion = true;
        gameOver.missionSuccess = false;
        EngineHost.RunUntil(() => flow.Popup.activeSelf, 3f);
        EngineHost.Send(flow.StartButton, "OnClick", null);
        EngineHost.Step();
        if (!win)
            foreach (BaseCharacter zombie in flow.Mission.Zombies)
                zombie.DoDamage(new UnDO.WeaponHit(zombie.MaxHealth, null, zombie, null));
        EngineHost.RunUntil(() => flow.Mission.Result.HasValue, 60f);
        EngineHost.Step(2);
        // Result.Value throws if the mission did not end within 60 s, which fails the test.
        return flow.Mission.Result.Value;
    }

    [Fact]
    public void DefeatPaysAndUnlocksNothingAndAReplayedWinPaysNoMore()
    {
        Assert.False(Play(false));
        Assert.NotNull(GameObject.Find("mission_failed_popup(Clone)"));
        Assert.Null(Object.FindObjectOfType(typeof(Mission02_Complete)));
        Assert.Equal(20, GameSessionManager.Instance.getBrains());
        Assert.False(PlayerPrefs.HasKey("UnlockedMissions.mission03_PoliceStation"));
        Assert.Empty(EngineHost.Exceptions);

        // The assertions expect earned brains to persist across EngineHost.Reset: 20 after the
        // defeat, 35 after the first win, and a second win of the same mission adds nothing.
        EngineHost.Reset();
        Assert.True(Play(true));
        Assert.Equal(20 + 10 + 5, GameSessionManager.Instance.getBrains());
        Assert.Empty(EngineHost.Exceptions);

        EngineHost.Reset();
        Assert.True(Play(true));
        Assert.Equal(20 + 10 + 5, GameSessionManager.Instance.getBrains());
        Assert.Empty(EngineHost.Exceptions);
    }
}
