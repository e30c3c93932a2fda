/*
 * Draws a full-screen IMGUI overlay with three buttons. Two of them change the session's brain
 * count by one, and the third saves the session data, all through the GameSessionManager
 * singleton.
 */
using UnityEngine;

public class BrainResourceTester : MonoBehaviour
{
    public GUISkin skin;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

        GUILayout.BeginHorizontal();
        // The flexible space placed before the vertical group pushes the button column to the
        // right edge of the screen.
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();

        if (GUILayout.Button("Use Brain", skin.button))
        {
            GameSessionManager.Instance.removeBrains(1);
        }

        if (GUILayout.Button("Add Brain", skin.button))
        {
            GameSessionManager.Instance.addBrains(1);
        }

		if (GUILayout.Button("Save Game State", skin.button))
		{
			GameSessionManager.Instance.saveGameSessionData();
		}


        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
