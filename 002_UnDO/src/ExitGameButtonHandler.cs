/*
 * Quits the game on click by killing the current process outside the editor, and swaps the icon
 * sprite on hover.
 */
using System.Diagnostics;
using UnityEngine;

public class ExitGameButtonHandler : MonoBehaviour
{
    public UISprite icon;
    		
	void OnClick()
	{
        if (Application.isEditor)
        {
            UnityEngine.Debug.Log("Cannot quit the application (Application is editor).");
        }
        else
        {
            Process.GetCurrentProcess().Kill(); // can't use Kill in the editor
        }
	}

    /// <summary>
    /// isOver true shows the highlight sprite, and false restores the plain one.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (isOver)
        {
            icon.spriteName = "IconExit_highlight";
        }
        else
        {
            icon.spriteName = "IconExit";
        }
    }
}
