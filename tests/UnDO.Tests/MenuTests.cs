// Job 29: menus and platform: exit, open website, platform setup, menu eyeball, dialogs, asset unloading.
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Adds an Animation holding each clip under the clip's own name, so that the clip can be
    /// played and checked by that name.
    /// </summary>
    static Animation Animated(GameObject go, params AnimationClip[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
        return anim;
    }

    [Fact]
    public void MainMenuOnPcSetsUpItsButtonsEyeballAndDialog()
    {
        // The main menu scene as it is saved: parts for one platform only, the menu buttons, the
        // mode menu with its eyeball, and the modal dialog.
        GameObject menu = new GameObject("main_menu");
        GameObject pcOnly = MissionScene.Child(menu, "quit_button_pc");
        // On the default platform, the PC-only part must survive and the tablet-only part must be
        // destroyed by the first step.
        pcOnly.AddComponent<SetupPlatform_PCOnly>();
        GameObject tabletOnly = MissionScene.Child(menu, "touch_hint_tablet");
        tabletOnly.AddComponent<SetupPlatform_TabletOnly>();
        menu.AddComponent<UnusedAssetUnloader>();
        menu.AddComponent<DetectLeaks>();
        GameObject exit = MissionScene.Child(menu, "exit_button");
        exit.AddComponent<ExitGameOnClick>();
        GameObject website = MissionScene.Child(menu, "website_button");
        website.AddComponent<OpenWebsiteOnClick>().webAddress = "http://www.example.com/undo";

        GameObject cameraObj = new GameObject("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>();
        Animated(cameraObj, MissionScene.Clip("camera_human", 1f, WrapMode.Once),
            MissionScene.Clip("camera_undead", 1f, WrapMode.Once, MissionScene.Event(0.5f, "ChangeEyeballSmooth")));
        GameObject eyeball = new GameObject("eyeball");
        eyeball.transform.position = new Vector3(0f, 0f, 10f);
        EyeballTargeting targeting = eyeball.AddComponent<EyeballTargeting>();
        cameraObj.AddComponent<ModeMenu_ChangeEyeballSmooth>().eyeball = eyeball;
        ModeMenuTester modeMenu = menu.AddComponent<ModeMenuTester>();
        modeMenu.eyeball = eyeball;
        modeMenu.undeadButton = MissionScene.Child(menu, "undead_button");
        Animated(modeMenu.undeadButton, MissionScene.Clip("undead_press", 0.5f, WrapMode.Once));

        GameObject panel = MissionScene.Child(menu, "generic_modal_panel");
        GenericGuiManager dialogs = menu.AddComponent<GenericGuiManager>();
        dialogs.genericModalPanel = panel;
        dialogs.genericModalLabel = MissionScene.Child(panel, "label").AddComponent<UILabel>();
        panel.SetActive(false);
        menu.AddComponent<GenericDialogTester>().skin = ScriptableObject.CreateInstance<GUISkin>();

        EngineHost.Step();
        Assert.True(pcOnly != null);
        Assert.True(tabletOnly == null);
        // UnusedAssetUnloader must call UnloadUnusedAssets exactly once during the first step.
        Assert.Equal(1, EngineHost.UnloadUnusedAssetsCalls);

        EngineHost.Send(website, "OnClick", null);
        Assert.Equal(new[] { "http://www.example.com/undo" }, EngineHost.OpenedUrls);
        EngineHost.Send(exit, "OnClick", null);
        Assert.True(EngineHost.QuitCalled);

        // Picking undead starts the eyeball; the camera clip's event quickens it, and it turns to the pointer.
        EngineHost.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        // ClickGUI with an empty label and 1 must hit a control, after which the undead button's
        // press clip plays.
        Assert.True(EngineHost.ClickGUI("", 1));
        Assert.True(modeMenu.undeadButton.animation.IsPlaying("undead_press"));
        // 0.6 s passes the clip event at 0.5 s, which sets smooth to 20.
        EngineHost.Run(0.6f);
        Assert.Equal(20f, targeting.smooth);
        EngineHost.Run(0.5f);
        // With the pointer at screen center, the eyeball at z 10 must face almost along -z, toward
        // the camera at the origin. A dot above 0.99 allows about 8 degrees of error.
        Assert.True(Vector3.Dot(eyeball.transform.forward, Vector3.back) > 0.99f);

        Assert.True(EngineHost.ClickGUI("Show Modal"));
        Assert.True(panel.activeSelf);
        // The modal panel's label shows the dialog tester's message.
        Assert.Equal("GenericDialogTester: test msg", dialogs.genericModalLabel.text);
        Assert.Empty(EngineHost.Exceptions);
    }
}
