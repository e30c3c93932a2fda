// Job 22: HUD.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
    /// <summary>
    /// Both fields are set by BuildScene, which each HUD test calls first.
    /// </summary>
    MissionScene.Mission mission;
    Camera uiCamera;

    /// <summary>
    /// The mission's base with the HUD as its scene holds it: an NGUI camera drawing the UI layer, and
    /// unit icons that carry a health bar.
    /// </summary>
    void BuildScene()
    {
        mission = MissionScene.BuildBase();
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.layer = MissionScene.LayerUI;
        // The UI root is moved 1000 units aside, away from the world that the main camera sees.
        uiRoot.transform.position = new Vector3(1000f, 0f, 0f);
        uiCamera = uiRoot.AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = 1f;
        // The UI camera draws only the UI layer, so world objects and UI widgets do not mix.
        uiCamera.cullingMask = 1 << MissionScene.LayerUI;
        uiRoot.AddComponent<UICamera>();

        // Each unit icon carries a health bar child, whose HealthBarHandler drives a
        // UIProgressBar.
        mission.PlayerManager.GetComponent<RtsHUD>().unitIconPrefab = EngineHost.Prefab("unit_icon", icon =>
        {
            icon.AddComponent<UISprite>();
            UnitIconHandler handler = icon.AddComponent<UnitIconHandler>();
            GameObject bar = MissionScene.Child(icon, "health");
            handler.healthBar = bar.AddComponent<HealthBarHandler>();
            handler.healthBar.bar = bar.AddComponent<UIProgressBar>();
        });
        UnitProfile profile = mission.ZombiePrefab.GetComponent<UnitProfile>();
        // The zombie profile names the sprites for an unselected icon and for a selected one.
        profile.btnTypeAlive = "GruntZombie";
        profile.btnTypeSelected = "GruntZombie_selected";
    }

    [Fact]
    public void UnitIconsShowTheUnitsSelectionAndHealthAndPassClicksOn()
    {
        BuildScene();
        RtsHUD hud = mission.PlayerManager.GetComponent<RtsHUD>();
        int doubleClicks = 0;
        hud.UnitIconDoubleClickHappened += () => doubleClicks++;
        MissionScene.Place(mission.ZombiePrefab, new Vector3(-2f, 0f, 0f), true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(2f, 0f, 0f), true);
        // The human is not the player's unit, so only the two zombies get icons.
        MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, -30f), false);
        EngineHost.Run(1f);
        RtsControls controls = mission.PlayerManager.GetRtsControls();

        UnitIconHandler[] icons = hud.unitIconsGrid.GetComponentsInChildren<UnitIconHandler>();
        Assert.Equal(2, icons.Length);
        // Distinct positions show that the grid laid the icons out rather than stacking them.
        Assert.NotEqual(icons[0].transform.localPosition, icons[1].transform.localPosition);
        Assert.All(icons, icon => Assert.Equal("GruntZombie", icon.GetComponent<UISprite>().spriteName));

        // A click on an icon selects its unit, and the icon shows it.
        EngineHost.Send(icons[0].gameObject, "OnClick", null);
        List<BaseCharacter> selected = controls.GetSelectedUnits();
        Assert.Single(selected);
        BaseCharacter unit = selected[0];
        Assert.Equal("GruntZombie_selected", icons[0].GetComponent<UISprite>().spriteName);
        Assert.Equal("GruntZombie", icons[1].GetComponent<UISprite>().spriteName);

        unit.DoDamage(new UnDO.WeaponHit(25, null, unit, null));
        // A 25 hit leaving 0.75 means the zombie has 100 health. The other icon stays at 1.
        Assert.Equal(0.75f, icons[0].healthBar.bar.value, 3);
        Assert.Equal(1f, icons[1].healthBar.bar.value, 3);

        // A double click selects every unit that has an icon, raises the event once and marks both
        // icons selected.
        EngineHost.Send(icons[1].gameObject, "OnDoubleClick", null);
        Assert.Equal(2, controls.GetSelectedUnits().Count);
        Assert.Equal(1, doubleClicks);
        Assert.All(icons, icon => Assert.Equal("GruntZombie_selected", icon.GetComponent<UISprite>().spriteName));

        // A dead unit's icon leaves the bar.
        unit.DoDamage(new UnDO.WeaponHit(1000, null, unit, null));
        // The icon is removed on the next step, after which the first handler compares equal to
        // null.
        EngineHost.Step();
        Assert.Single(hud.unitIconsGrid.GetComponentsInChildren<UnitIconHandler>());
        Assert.True(icons[0] == null);
        Assert.Empty(EngineHost.Exceptions);
    }
    [Fact]
    public void FollowHudSitsOverItsUnitShowsHealthHidesWhenDeadAndGoesWithIt()
    {
        BuildScene();
        mission.HumanPrefab.GetComponent<BaseCharacter>().followHudPrefab = EngineHost.Prefab("follow_hud", root =>
        {
            root.layer = MissionScene.LayerUI;
            UnitFollowHUD follow = root.AddComponent<UnitFollowHUD>();
            GameObject bar = MissionScene.Child(root, "health");
            follow.healthBar = bar.AddComponent<HealthBarHandler>();
            follow.healthBar.bar = bar.AddComponent<UIProgressBar>();
        });
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(2f, 0f, -5f), false);
        human.CombatAgent.aggro = CombatAgent.AggroLevel.IgnoreSensor;
        EngineHost.Run(1f);

        UnitFollowHUD hud = uiCamera.GetComponentInChildren<UnitFollowHUD>();
        Assert.Same(human, hud.unit);
        // Both points are compared in viewport space. The unit's world point plus worldOffset goes
        // through the main camera, and the HUD goes through the UI camera, so the HUD sits over
        // its unit on screen.
        Vector3 seen = Camera.main.WorldToViewportPoint(human.transform.position + hud.worldOffset);
        Vector3 shown = uiCamera.WorldToViewportPoint(hud.transform.position);
        Assert.Equal(seen.x, shown.x, 3);
        Assert.Equal(seen.y, shown.y, 3);
        GameObject bar = hud.healthBar.gameObject;
        Assert.True(bar.activeSelf);

        human.DoDamage(new UnDO.WeaponHit(15, null, human, null));
        // A 15 hit leaving 0.75 means 45 of the human's 60 health remain.
        Assert.Equal(0.75f, hud.healthBar.bar.value, 3);
        human.DoDamage(new UnDO.WeaponHit(100, null, human, null));
        EngineHost.Step();
        // The bar hides one step after death. The HUD itself goes later, within 10 s.
        Assert.False(bar.activeSelf);
        Assert.True(EngineHost.RunUntil(() => hud == null, 10f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PopupMenuRingsItsUnitOnScreenOnceAndClosesWhenTheUnitIsDeselected()
    {
        BuildScene();
        GameObject panel = new GameObject("PopupPanel");
        panel.layer = MissionScene.LayerUI;
        // The menus are looked for under this panel, which sits at the UI camera's origin.
        panel.transform.parent = uiCamera.transform;
        panel.transform.localPosition = Vector3.zero;
        GameObject menu = EngineHost.Prefab("unit_menu", root =>
        {
            root.AddComponent<PopupMenuGui>();
            for (int i = 0; i < 4; i++) MissionScene.Child(root, "button" + i).AddComponent<NGuiButtonTester>();
        });
        mission.ZombiePrefab.AddComponent<PopupMenu>().menuPrefabs = new List<GameObject> { menu };
        mission.ZombiePrefab.AddComponent<PopupMouseClickTester>();
        EngineHost.Run(1f);
        // A unit near the top of the screen: the ring turns so that every button stays on it.
        Ray top = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.97f, 0f));
        // t = -origin.y / direction.y walks the ray down to y = 0. The unit therefore stands on
        // the ground at 97% of the screen's height, near its top edge.
        Vector3 position = top.origin + top.direction * (-top.origin.y / top.direction.y);
        BaseCharacter unit = MissionScene.Place(mission.ZombiePrefab, position, true);
        EngineHost.Step();
        RtsControls controls = mission.PlayerManager.GetRtsControls();
        controls.SelectUnit(unit);

        EngineHost.Send(unit.gameObject, "OnMouseDown", null);
        EngineHost.Step();
        PopupMenu popup = unit.GetComponent<PopupMenu>();
        Assert.True(popup.isVisible());
        PopupMenuGui gui = panel.GetComponentInChildren<PopupMenuGui>();
        Assert.Same(unit.gameObject, gui.GetPopupTarget());
        // The ring's center is the unit's screen point taken into UI world space. Each button must
        // be on screen and exactly radius away from it.
        Vector3 center = uiCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(unit.transform.position));
        foreach (Transform button in gui.transform)
        {
            Vector3 v = uiCamera.WorldToViewportPoint(button.position);
            Assert.InRange(v.x, 0f, 1f);
            Assert.InRange(v.y, 0f, 1f);
            Assert.Equal(gui.radius, Vector2.Distance(button.position, center), 3);
        }
        // Opening the menu again while it is open must not add a second menu.
        popup.OpenMenu();
        Assert.Single(panel.GetComponentsInChildren<PopupMenuGui>());

        controls.DeselectUnit(unit);
        EngineHost.Step();
        Assert.False(popup.isVisible());
        Assert.Null(panel.GetComponentInChildren<PopupMenuGui>());

        // A unit far off screen, where no ring point can be shown: the menu still opens.
        Ray aside = Camera.main.ViewportPointToRay(new Vector3(4f, 0.5f, 0f));
        // Viewport x 4 lies far to the right of the screen, and the same ground intersection
        // places the unit there.
        unit.transform.position = aside.origin + aside.direction * (-aside.origin.y / aside.direction.y);
        controls.SelectUnit(unit);
        popup.OpenMenu();
        // StepEnds(10) must return true, and the menu still shows although no ring point fits on
        // screen.
        Assert.True(StepEnds(10));
        Assert.True(popup.isVisible());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void IconListStacksItsItemsDownwardInNameOrder()
    {
        GameObject listObj = new GameObject("goal_list");
        // The list is filled while inactive and enabled afterwards, so it first lays out with all
        // three children present.
        listObj.SetActive(false);
        UIList list = listObj.AddComponent<UIList>();
        list.spacing = 5;
        foreach (string name in new[] { "b_item", "a_item", "c_item" })
        {
            GameObject item = MissionScene.Child(listObj, name);
            item.transform.localPosition = new Vector3(12f, 40f, 0f);
            item.AddComponent<UISprite>().height = name == "a_item" ? 50 : 30;
        }
        listObj.SetActive(true);
        EngineHost.Step();

        // Sorted by name and spaced 5: a sits at 0 with height 50, b at -(50 + 5) = -55, and c at
        // -55 - (30 + 5) = -90, with x staying 12. The height counts spacing after every item: 50
        // + 30 + 30 + 3 × 5 = 125.
        Assert.Equal(new Vector3(12f, 0f, 0f), listObj.transform.Find("a_item").localPosition);
        Assert.Equal(new Vector3(12f, -55f, 0f), listObj.transform.Find("b_item").localPosition);
        Assert.Equal(new Vector3(12f, -90f, 0f), listObj.transform.Find("c_item").localPosition);
        Assert.Equal(125, list.height);
        Assert.Empty(EngineHost.Exceptions);
    }
}
