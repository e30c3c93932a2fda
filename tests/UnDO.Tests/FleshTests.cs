/*
 * Tests the flesh resource that fills the chaos bar. The tests cover how kills and the tester
 * panel change the amount, and how the place-unit button puts a human where the ground is clicked.
 * Flesh is read through PlayerManager.getFlesh and capped by maxFlesh. FleshMeterHandler mirrors
 * it as a bar value from 0 to 1 and raises ChaosPowerReady when the bar fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 10: flesh resource and the player's zombies.
public class FleshTests : GameTest
{
    /// <summary>The HUD's chaos bar.</summary>
    static FleshMeterHandler ChaosBar()
    {
        GameObject bar = new GameObject("chaos_bar");
        bar.layer = MissionScene.LayerUI;
        FleshMeterHandler meter = bar.AddComponent<FleshMeterHandler>();
        meter.fleshBar = bar.AddComponent<UIProgressBar>();
        return meter;
    }

    [Fact]
    public void KilledHumansPayFleshThatFillsTheChaosBar()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        AbilityTests.Edit(mission.HumanPrefab, h =>
        {
            FleshReward reward = h.AddComponent<FleshReward>();
            reward.fleshRewardMin = 40;
            reward.fleshRewardMax = 41;
            reward.percentChance = 1f;
        });
        // With 40 per kill and a cap of 80, one kill gives the bar 40/80 = 0.5. The second kill
        // fills it to 1 and fires ChaosPowerReady once.
        mission.PlayerManager.maxFlesh = 80;
        FleshMeterHandler meter = ChaosBar();
        int ready = 0;
        meter.ChaosPowerReady += () => ready++;
        BaseCharacter human = MissionScene.Place(mission.HumanPrefab, new Vector3(0f, 0f, 6f), false);
        MissionScene.Place(mission.HumanPrefab, new Vector3(4f, 0f, 6f), false);
        MissionScene.Place(mission.ZombiePrefab, Vector3.zero, true);
        MissionScene.Place(mission.ZombiePrefab, new Vector3(2f, 0f, 0f), true);
        EngineHost.Step(3);
        Assert.Equal(0f, meter.fleshBar.value);

        // Either human may die first, so the wait ends when the kept human dies or when the count
        // of humans drops.
        Assert.True(EngineHost.RunUntil(() => !human.IsAlive || mission.PlayerManager.HumanUnits.Count < 2, 20f));
        Assert.Equal(40, mission.PlayerManager.getFlesh());
        Assert.Equal(0.5f, meter.fleshBar.value);
        Assert.Equal(0, ready);

        Assert.True(EngineHost.RunUntil(() => mission.PlayerManager.HumanUnits.Count == 0, 20f));
        Assert.Equal(80, mission.PlayerManager.getFlesh());
        Assert.Equal(1f, meter.fleshBar.value);
        Assert.Equal(1, ready);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TesterPanelAddsAndUsesFleshWithinItsLimits()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        mission.PlayerManager.maxFlesh = 250;
        new GameObject("flesh_tester").AddComponent<FleshResourceTester>().skin = ScriptableObject.CreateInstance<GUISkin>();
        FleshMeterHandler meter = ChaosBar();
        int ready = 0;
        meter.ChaosPowerReady += () => ready++;
        EngineHost.Step();

        // Use Flesh at 0 must leave the amount at 0 rather than going negative.
        Assert.True(EngineHost.ClickGUI("Use Flesh"));
        Assert.Equal(0, mission.PlayerManager.getFlesh());
        // The four clicks end exactly at maxFlesh, which holds the total at 250 and fires
        // ChaosPowerReady.
        for (int i = 0; i < 4; i++) EngineHost.ClickGUI("Add Flesh");
        Assert.Equal(250, mission.PlayerManager.getFlesh());
        Assert.Equal(1f, meter.fleshBar.value);
        Assert.Equal(1, ready);
        EngineHost.ClickGUI("Use Flesh");
        // One use takes 100: 150 of 250 gives 0.6, checked to three decimal places.
        Assert.Equal(0.6f, meter.fleshBar.value, 3);
        EngineHost.ClickGUI("Add Flesh");
        // Refilling after a use fires ChaosPowerReady again, so it fires on every fill, not only
        // the first.
        Assert.Equal(2, ready);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlaceUnitButtonPutsACopWhereTheGroundIsClicked()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject button = new GameObject("place_cop");
        button.layer = MissionScene.LayerUI;
        button.AddComponent<UISprite>().spriteName = "cop";
        button.AddComponent<UIButton>().pressedSprite = "cop_pressed";
        button.AddComponent<PlaceUnitButtonHandler>().prefabs = new GameObject[] { mission.HumanPrefab };
        EngineHost.Step(3);

        // The first click arms placement and shows the pressed sprite until the ground is clicked.
        EngineHost.Send(button, "OnClick", null);
        Assert.Equal("cop_pressed", button.GetComponent<UISprite>().spriteName);
        AbilityTests.Click(new Vector3(3f, 0f, -4f));
        EngineHost.Step();
        Assert.Single(mission.PlayerManager.HumanUnits);
        Vector3 placed = mission.PlayerManager.HumanUnits[0].transform.position;
        // The unit must stand within 0.1 of the clicked ground point. Afterwards the controls
        // return to Default and the button shows its normal sprite.
        Assert.True(Vector3.Distance(placed, new Vector3(3f, 0f, -4f)) < 0.1f);
        Assert.Equal(RtsControls.RtsState.Default, mission.PlayerManager.GetRtsControls().State);
        Assert.Equal("cop", button.GetComponent<UISprite>().spriteName);

        // Once the placement is used, further ground clicks place nothing.
        AbilityTests.Click(new Vector3(-3f, 0f, -4f));
        Assert.Single(mission.PlayerManager.HumanUnits);

        // A second click on the button while it waits cancels the wait.
        EngineHost.Send(button, "OnClick", null);
        EngineHost.Send(button, "OnClick", null);
        Assert.Equal(RtsControls.RtsState.Default, mission.PlayerManager.GetRtsControls().State);
        Assert.Equal("cop", button.GetComponent<UISprite>().spriteName);
        Assert.Empty(EngineHost.Exceptions);
    }
}
