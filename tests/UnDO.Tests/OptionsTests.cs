/*
 * Tests the options panel against OptionsManager. The toggles and the music slider are wired to
 * the panel's handler, and the panel is opened by activating it. The assertions read the values
 * back from the manager and from the streaming song's volume. After EngineHost.Reset they also
 * read a newly built panel, which must show what was chosen before.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 20: options.
public class OptionsTests : GameTest
{
    GameObject mPanel;
    UISlider mSlider;

    /// <summary>
    /// The menu scene's OptionsManager and the options panel, hidden until the menu opens it: three
    /// follow-HUD toggles and the music slider, each wired to the panel's handler.
    /// </summary>
    void BuildOptions()
    {
        new GameObject("OptionsManager").AddComponent<OptionsManager>();
        mPanel = new GameObject("OptionsPanel");
        // Kept inactive until its controls and their onChange delegates are wired; the tests open
        // it with SetActive(true) and then expect the controls to show the current options.
        mPanel.SetActive(false);
        OptionsPanelHandler handler = mPanel.AddComponent<OptionsPanelHandler>();
        foreach (string name in new[] { "FollowHUD_Enemies", "FollowHUD_Friendlies", "FollowHUD_Inanimate" })
            MissionScene.Child(mPanel, name).AddComponent<UIToggle>().onChange =
                new List<EventDelegate> { new EventDelegate(handler, "HandleOptionClick") };
        mSlider = MissionScene.Child(mPanel, "MusicVolume").AddComponent<UISlider>();
        mSlider.onChange = new List<EventDelegate> { new EventDelegate(handler, "HandleMusicVolumeChange") };
        handler.musicVolumeSlider = mSlider;
    }

    UIToggle Toggle(string name)
    {
        return mPanel.transform.Find(name).GetComponent<UIToggle>();
    }

    [Fact]
    public void OptionsPanelChangesTheOptionsAndTheMusic()
    {
        BuildOptions();
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        EngineHost.Step();
        // The song's own volume of 0.8 is the base that the slider scales: 0.8 * 0.5 gives the 0.4
        // checked below.
        new GameObject("StreamingSong").AddComponent<AudioSource>().volume = 0.8f;
        MissionScene.BuildBase();
        EngineHost.Step();

        mPanel.SetActive(true);
        // Defaults: enemies on, friendlies off, music at full volume.
        Assert.True(Toggle("FollowHUD_Enemies").value);
        Assert.False(Toggle("FollowHUD_Friendlies").value);
        Assert.Equal(1f, mSlider.value);

        bool? friendlies = null;
        // Captures the value that the manager's event reports for the friendlies option.
        OptionsManager.Instance.FollowHudFriendliesEvent += on => friendlies = on;
        EngineHost.Send(Toggle("FollowHUD_Friendlies").gameObject, "OnClick", null);
        mSlider.value = 0.5f;
        // Finishing the panel applies the changes and hides it.
        mPanel.GetComponent<OptionsPanelHandler>().OptionPanelDone();

        Assert.True(friendlies);
        Assert.True(OptionsManager.Instance.FollowHudFriendlies);
        Assert.Equal(0.4f, GameObject.Find("StreamingSong").audio.volume, 3);
        Assert.False(mPanel.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ChosenOptionsAreShownInTheNextSession()
    {
        BuildOptions();
        EngineHost.Step();
        mPanel.SetActive(true);
        EngineHost.Send(Toggle("FollowHUD_Enemies").gameObject, "OnClick", null);
        EngineHost.Send(Toggle("FollowHUD_Inanimate").gameObject, "OnClick", null);
        mSlider.value = 0.25f;

        // Choices made before Reset are expected in the rebuilt panel: enemies off, friendlies
        // still off, inanimate on, volume 0.25.
        EngineHost.Reset();
        BuildOptions();
        EngineHost.Step();
        mPanel.SetActive(true);

        Assert.False(Toggle("FollowHUD_Enemies").value);
        Assert.False(Toggle("FollowHUD_Friendlies").value);
        Assert.True(Toggle("FollowHUD_Inanimate").value);
        Assert.Equal(0.25f, mSlider.value);
        Assert.Equal(0.25f, OptionsManager.Instance.MusicVolume);
        Assert.Empty(EngineHost.Exceptions);
    }
}
