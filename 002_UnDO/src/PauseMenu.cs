using UnityEngine;

/// <summary>
/// The pause menu panel, reached through RtsPlayerManager.pauseMenu. It is shown while its object
/// is active, and the game stands still until it is hidden again.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public void ShowPauseMenu()
    {
        gameObject.SetActive(true);
        Time.timeScale = 0f;
    }

    public void HidePauseMenu()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1f;
    }
}
