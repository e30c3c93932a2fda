/*
 * Checks that an unlocked mission and a PlayerPrefsX flag survive EngineHost.Reset, and that Load
 * returns a fresh save when the file is missing or not valid XML.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Job 19: save and load progress.
public class SaveTests : GameTest
{
    [Fact]
    public void ProgressSavedIsLoadedAgain()
    {
        SaveGame save = new SaveGame();
        save.UnlockLevel("mission02");
        save.Save();
        PlayerPrefsX.SetBool("seenIntro", true);
        PlayerPrefs.Save();

        EngineHost.Reset();

        Assert.True(SaveGame.Load().IsMissionUnlocked("mission02"));
        Assert.False(SaveGame.Load().IsMissionUnlocked("mission03"));
        Assert.True(PlayerPrefsX.GetBool("seenIntro"));
    }

    [Fact]
    public void MissingOrBrokenSaveGivesANewOne()
    {
        Assert.False(SaveGame.Load().IsMissionUnlocked("mission02"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "undosave.txt"), "<not xml");
        // showAlphaMapPopup being true marks the new save built in place of the broken file.
        Assert.True(SaveGame.Load().showAlphaMapPopup);
    }
}
