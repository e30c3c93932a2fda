/*
 * Tests that typed cheat strings and key sequences change the mission. Strings go through a GUI
 * text field that Return opens and closes. A CheatCodeKeyRecognizer fires its EventDelegate only
 * when its keys arrive in order, with no wrong key and no pause between them.
 */
using UnityEngine;
using Xunit;

// Job 23: cheat codes.
public class CheatTests : GameTest
{
    /// <summary>
    /// Opens the field with Return, types the code into the unnamed GUI field and submits it with a
    /// second Return. A step after each input lets the GUI handle it before the next one.
    /// </summary>
    static void TypeCode(string code)
    {
        EngineHost.SendGUIKey(KeyCode.Return, '\n');
        EngineHost.Step();
        EngineHost.TypeInGUI("", code);
        EngineHost.Step();
        EngineHost.SendGUIKey(KeyCode.Return, '\n');
        EngineHost.Step();
    }

    [Fact]
    public void TypedCodesFillChaosAndWinTheMission()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        new GameObject("Cheats").AddComponent<CheatCodeStrRecognizer>();
        EngineHost.Step();

        TypeCode("chaos rains");
        Assert.Equal(1000, mission.PlayerManager.getFlesh());

        // An unknown code must leave the mission result unset, so only the last string ends the
        // mission with success.
        TypeCode("no such code");
        Assert.Null(mission.Result);
        TypeCode("There is no goat level");
        Assert.True(mission.Result);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void KeySequenceActivatesOnceAndRestartsOnAWrongKeyOrAPause()
    {
        MissionScene.Mission mission = MissionScene.BuildBase();
        GameObject cheats = new GameObject("Cheats");
        CheatCodeKeyRecognizer keys = cheats.AddComponent<CheatCodeKeyRecognizer>();
        keys.keySequence = new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.B };
        keys.onActivated = new EventDelegate(cheats.AddComponent<CheatCodeStrRecognizer>(), "Add250Chaos");
        EngineHost.Step();

        // A is not in the sequence, so Up, A, Down, B must not trigger. The 2.5 s gap between Up
        // and Down must also restart the sequence, so flesh is still 0 after both attempts.
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.A, KeyCode.DownArrow, KeyCode.B })
            EngineHost.TapKey(key);
        EngineHost.TapKey(KeyCode.UpArrow);
        EngineHost.Run(2.5f);
        EngineHost.TapKey(KeyCode.DownArrow);
        EngineHost.TapKey(KeyCode.B);
        Assert.Equal(0, mission.PlayerManager.getFlesh());

        foreach (KeyCode key in keys.keySequence)
            EngineHost.TapKey(key);
        EngineHost.Step();
        Assert.Equal(250, mission.PlayerManager.getFlesh());
        // Repeating the full sequence must not add another 250, because the recognizer activates
        // only once.
        foreach (KeyCode key in keys.keySequence)
            EngineHost.TapKey(key);
        EngineHost.Step();
        Assert.Equal(250, mission.PlayerManager.getFlesh());
        Assert.Empty(EngineHost.Exceptions);
    }
}
