/*
 * Draws a right-aligned IMGUI test panel for mission unlock preferences. The lock buttons delete a
 * PlayerPrefs key built from the "UnlockedMissions." prefix plus a mission name. The name is
 * either a fixed mission01 name or whatever is typed into the text field. The unlock and check
 * buttons write a log line, and the two state fields display their stored text.
 */
using UnityEngine;

public class MissionUnlockTester : MonoBehaviour
{ 
    /// <summary>
    /// Prefix shared by every mission's key. Appending the default "mission02_SmallTown" gives
    /// "UnlockedMissions.mission02_SmallTown".
    /// </summary>
    public const string MISSION_UNLOCK_PREFERENCE_KEY = "UnlockedMissions.";
    public GUISkin skin;

    string mission1_state = "n/a";
    string mission_var_state = "n/a";

    string unlockMissionText = "mission02_SmallTown";

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();

        if (GUILayout.Button("Unlock mission01", skin.button))
        {
            Debug.Log("Unlocking mission1");
        }

        GUILayout.Space(20);

        if (GUILayout.Button("Lock mission01", skin.button))
        {
            Debug.Log("Locking mission1");
            // Builds the key from a literal that matches the constant's value, instead of using
            // the constant itself.
            PlayerPrefs.DeleteKey("UnlockedMissions." + "mission01_SmallTown");
        }


        if (GUILayout.Button("Check", skin.button))
        {
            Debug.Log("Checking mission1 state");
        }

        // The return value is discarded, so this field always redisplays mission1_state and typed
        // text is not kept.
        GUILayout.TextField(mission1_state);

        GUILayout.Space(50);

        // Assigning the return value back is what keeps the typed mission name across GUI calls.
        unlockMissionText = GUILayout.TextField(unlockMissionText);

        GUILayout.Space(20);

        if (GUILayout.Button("Unlock", skin.button))
        {
            Debug.Log("Unlocking: " + unlockMissionText);
        }

        GUILayout.Space(20);

        if (GUILayout.Button("Lock", skin.button))
        {
            Debug.Log("Locking: " + unlockMissionText);
            PlayerPrefs.DeleteKey(MISSION_UNLOCK_PREFERENCE_KEY + unlockMissionText);
        }

        GUILayout.Space(20);

        if (GUILayout.Button("Check", skin.button))
        {
            Debug.Log("Checking mission var state");
        }

        GUILayout.TextField(mission_var_state);

        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
