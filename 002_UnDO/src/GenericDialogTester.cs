/*
 * Draws a 300-by-300 IMGUI area starting 200 pixels down, with one button that opens the shared
 * generic modal panel with a fixed test message.
 */
using UnityEngine;

public class GenericDialogTester : MonoBehaviour
{
    public GUISkin skin;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 200, 300, 300));

        GUILayout.BeginHorizontal();

        GUILayout.BeginVertical();

        if (GUILayout.Button("Show Modal", skin.button))
        {
            GenericGuiManager.ShowGenericModalPanel("GenericDialogTester: test msg");
        }

        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
