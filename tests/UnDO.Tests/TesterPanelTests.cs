// Job 30: debug tester panels.
using UnityEngine;
using Xunit;

public class TesterPanelTests : GameTest
{
    [Fact]
    public void GuiTesterPanelsDriveTheirManagers()
    {
        // All five panels share one empty skin, which is enough for their buttons to be found by
        // label.
        GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
        GameObject managers = new GameObject("managers");
        // The session starts at 20 brains, so Add gives 21 and two Uses give 19.
        GameSessionManager session = managers.AddComponent<GameSessionManager>();
        StatsManager stats = managers.AddComponent<StatsManager>();
        PurchaseManager store = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        Product brainPack = MissionScene.Child(store.gameObject, "brains_10").AddComponent<Product>();
        brainPack.productName = "brains_10";
        brainPack.displayText = "10 Brains";
        store.products = new System.Collections.Generic.List<Product> { brainPack };
        // Sets an unlocked-mission key for the Lock button to remove.
        PlayerPrefs.SetInt("UnlockedMissions.mission02_SmallTown", 1);
        GameObject panels = new GameObject("tester_panels");
        panels.AddComponent<BrainResourceTester>().skin = skin;
        panels.AddComponent<PurchaseGuiTester>().skin = skin;
        panels.AddComponent<StatsTester>().skin = skin;
        panels.AddComponent<MissionUnlockTester>().skin = skin;
        panels.AddComponent<ResourceUnloadTester>().skin = skin;

        EngineHost.Step();
        // ClickGUI returns whether a button with that label was found and pressed.
        Assert.True(EngineHost.ClickGUI("Add Brain"));
        Assert.Equal(21, session.getBrains());
        Assert.True(EngineHost.ClickGUI("Use Brain"));
        Assert.True(EngineHost.ClickGUI("Use Brain"));
        Assert.Equal(19, PlayerPrefs.GetInt("brains"));
        // The store button carries the product's displayText as its label.
        Assert.True(EngineHost.ClickGUI("10 Brains"));   // the store answers unpaid: nothing is bought
        Assert.Equal(19, session.getBrains());

        Assert.True(EngineHost.ClickGUI("Use Flesh"));
        EngineHost.TypeInGUI("", "fleshSpent");   // the name field, then the value field
        EngineHost.Step();
        // Each entry is followed by a step so the panel redraws with the typed text before the
        // next action.
        EngineHost.TypeInGUI("", "250");
        EngineHost.Step();
        // "add" adds 250 to fleshSpent, and saving stores it in PlayerPrefs as the string "250".
        Assert.True(EngineHost.ClickGUI("add"));
        Assert.True(EngineHost.ClickGUI("Save Stats State"));
        Assert.Equal(250.0, stats.GetStat("fleshSpent"));
        Assert.Equal("250", PlayerPrefs.GetString("Stats.fleshSpent"));

        Assert.True(EngineHost.ClickGUI("Lock"));
        Assert.False(PlayerPrefs.HasKey("UnlockedMissions.mission02_SmallTown"));
        // RELEASE must ask the engine to unload unused assets exactly once.
        Assert.True(EngineHost.ClickGUI("RELEASE"));
        Assert.Equal(1, EngineHost.UnloadUnusedAssetsCalls);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ClickTestersAddHudIconsAndTogglePopups()
    {
        // The grid the HUD tester fills is found under the name HUDUnitIconsGrid.
        UIGrid grid = new GameObject("HUDUnitIconsGrid").AddComponent<UIGrid>();
        new GameObject("HudTester").AddComponent<HUDTester>().UnitButtonPrefab = EngineHost.Prefab("unit_button", b => b.AddComponent<UISprite>());
        GameObject add = new GameObject("add_button"), remove = new GameObject("remove_button");
        // Both testers share one dummy prefab; doAdd false turns the second into the remover, so
        // two adds and one remove leave one icon.
        add.AddComponent<HUDButtonTester>().dummyObj = remove.AddComponent<HUDButtonTester>().dummyObj = EngineHost.Prefab("dummy_unit", null);
        remove.GetComponent<HUDButtonTester>().doAdd = false;

        // A unit whose click toggles its popup menu; the menu's own button closes it.
        GameObject popupPanel = new GameObject("PopupPanel");
        GameObject unit = new GameObject("unit");
        unit.AddComponent<PopupMenu>().menuPrefabs = new System.Collections.Generic.List<GameObject>
        {
            EngineHost.Prefab("popup_menu", menu =>
            {
                menu.AddComponent<PopupMenuGui>();
                MissionScene.Child(menu, "close_icon").AddComponent<NGuiButtonTester>();
            })
        };
        unit.AddComponent<PopupMouseClickTester>();
        EngineHost.Step();

        EngineHost.Send(add, "OnClick", null);
        EngineHost.Send(add, "OnClick", null);
        EngineHost.Send(remove, "OnClick", null);
        EngineHost.Step();
        Assert.Equal(1, grid.transform.childCount);

        // A mouse-down on the unit shows its popup menu, which is expected to appear under
        // PopupPanel with its close_icon button.
        EngineHost.Send(unit, "OnMouseDown", null);
        Assert.True(unit.GetComponent<PopupMenu>().isVisible());
        EngineHost.Step();
        // Clicking the menu's own button hides it and leaves PopupPanel with no children.
        EngineHost.Send(popupPanel.GetComponentInChildren<NGuiButtonTester>().gameObject, "OnClick", null);
        EngineHost.Step();
        Assert.False(unit.GetComponent<PopupMenu>().isVisible());
        Assert.Equal(0, popupPanel.transform.childCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CannibalizeCaptureStartsWithNoBloodSpurts()
    {
        // With every array empty, the capture has no zombies or spurts to drive, and ten steps
        // must finish without an exception.
        videoCapture_Cannibalize capture = new GameObject("video_capture").AddComponent<videoCapture_Cannibalize>();
        capture.zombies = new GameObject[0];
        capture.bloodSpurts = new GameObject[0];
        capture.doctorVictimBloodPuddle = new GameObject("blood_puddle");
        capture.doctorVictimBloodPuddle.AddComponent<ParticleSystem>();
        Assert.True(StepEnds(10));
        Assert.Empty(EngineHost.Exceptions);
    }
}
