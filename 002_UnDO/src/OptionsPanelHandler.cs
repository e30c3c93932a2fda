/*
 * Keeps the options panel's controls in step with the OptionsManager singleton in both directions.
 * When the panel becomes active, OnEnable copies the three follow-HUD flags onto child toggles,
 * matched by GameObject name, and copies the music volume onto the slider. Toggle and slider
 * callbacks then write each change straight back to the manager. OptionPanelDone hides the panel,
 * so the next activation reloads the values from the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using PL;

public class OptionsPanelHandler : MonoBehaviour
{
    public UISlider musicVolumeSlider;

    private PL.Prolog mLogger;

    void Awake(){
        // The logger is attached before the manager check so that the error below can be reported.
        this.mLogger = PL.Prolog.AttachLogger(this.gameObject);

		if(OptionsManager.Instance == null)
		{
			this.mLogger.Error("OptionsPanelHandler: no OptionsManager found!");
		}
    }

    /// <summary>
    /// This runs on every activation, so values changed elsewhere while the panel was hidden are
    /// picked up.
    /// </summary>
    void OnEnable(){
        if(OptionsManager.Instance != null)
        {
            Component[] componentUIToggles;
            // Finds toggles on active children at any depth; toggles on inactive objects are left
            // out.
            componentUIToggles = GetComponentsInChildren<UIToggle>();

            List<UIToggle> listUIToggles = new List<UIToggle>();

            foreach(Component uiComp in componentUIToggles)
            {
                listUIToggles.Add((UIToggle)uiComp);
            }

            // Go through them all and set their value.
            foreach (UIToggle uit in listUIToggles)
            {
                // These names must match the ones in HandleOptionClick; a toggle with any other
                // name keeps its value and only logs a warning.
                switch(uit.name)
                {
                    case "FollowHUD_Enemies":
                        uit.value = OptionsManager.Instance.FollowHudEnemies;
                        break;
                    case "FollowHUD_Friendlies":
                        uit.value = OptionsManager.Instance.FollowHudFriendlies;
                        break;
                    case "FollowHUD_Inanimate":
                        uit.value = OptionsManager.Instance.FollowHudInanimate;
                        break;
                    default:
                        mLogger.Warn("OptionsPanelHandler: OnEnable: UIToggle name does not match any options!");
                        break;
                }
            }

            // Setup the slider for the music
            musicVolumeSlider.value = OptionsManager.Instance.MusicVolume;

        }
    }

    public void HandleOptionClick()
    {
        if(OptionsManager.Instance != null)
        {
            // UIToggle.current is the toggle whose change fired this callback, which lets one
            // handler serve all three toggles.
            switch(UIToggle.current.name)
            {
                case "FollowHUD_Enemies":
                    OptionsManager.Instance.FollowHudEnemies = UIToggle.current.value;
                    break;
                case "FollowHUD_Friendlies":
                    OptionsManager.Instance.FollowHudFriendlies = UIToggle.current.value;
                    break;
                case "FollowHUD_Inanimate":
                    OptionsManager.Instance.FollowHudInanimate = UIToggle.current.value;
                    break;
                default:
                    mLogger.Warn("OptionsPanelHandler: HandleOptionClick: UIToggle.current does not match any options!");
                   break;
            }
        }
    }

    public void HandleMusicVolumeChange()
    {
        if(OptionsManager.Instance != null)
        {
            // UIProgressBar.current is the slider that fired the change, so its value is passed
            // through unchanged, in the 0 to 1 range that NGUI sliders use.
            OptionsManager.Instance.MusicVolume = UIProgressBar.current.value;
        }
    }

    public void OptionPanelDone()
    {
        // Deactivating the panel makes OnEnable run again the next time it is shown.
        this.gameObject.SetActive(false);
    }
}
