/*
 * Draws an IMGUI panel shifted 70 pixels from the left with two buttons. They remove or add 100
 * flesh on the player manager instance, cast to RtsPlayerManager.
 */
using UnityEngine;

public class FleshResourceTester : MonoBehaviour
{
    public GUISkin skin;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(70, 0, Screen.width, Screen.height));

        GUILayout.BeginHorizontal();

        GUILayout.BeginVertical();

        if (GUILayout.Button("Use Flesh", skin.button))
        {
            // A null instance casts to null and skips the call. A non-null instance must be an
            // RtsPlayerManager for the cast to succeed.
            RtsPlayerManager pm = (RtsPlayerManager)PlayerManager.Instance;
            if (pm != null)
            {
                pm.removeFlesh(100);
            }
        }

        if (GUILayout.Button("Add Flesh", skin.button))
        {
            RtsPlayerManager pm = (RtsPlayerManager)PlayerManager.Instance;
            if (pm != null)
            {
                pm.addFlesh(100);
            }
        }

        GUILayout.EndVertical();

        // The trailing flexible space keeps the button column on the left side of the area.
        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
