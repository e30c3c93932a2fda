/*
 * Draws a right-aligned, full-screen column of buttons that drive the AchievementManager instance:
 * showing the achievement and leaderboard UIs, reporting progress for two achievement ids typed as
 * numbers, and clearing achievements. The two Load buttons do nothing when clicked.
 */
using UnityEngine;

/// <summary>
/// Social GUI Tester
/// </summary>
public class SocialTester : MonoBehaviour 
{
    public GUISkin skin;
	
    private string achievement1Text = "50";
    private string achievement2Text = "50";
    
    void OnGUI() 
    {
        // Falls back to the active GUI skin when none is assigned; the assignment stays in place
        // for later calls.
        if (skin == null)
        {
            skin = GUI.skin;
        }
        
        GUILayout.BeginArea( new Rect( 0, 0, Screen.width, Screen.height ) );
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginVertical();
        
        if (GUILayout.Button("Load Achievement Descs", skin.button)) 
        {

        }
        GUILayout.Space( 20 );
        
        if (GUILayout.Button("Load Achievements", skin.button)) 
        {

        }
        GUILayout.Space( 20 );

        if (GUILayout.Button("Show Achievements UI", skin.button)) 
        {
            AchievementManager.instance.ShowAchievementUI();
        }
        GUILayout.Space( 20 );
        
        if (GUILayout.Button("Load Leaderboard UI", skin.button)) 
        {
            AchievementManager.instance.ShowLeaderboardUI();
        }
        GUILayout.Space( 20 );
        
        GUILayout.BeginHorizontal();
        // TextField returns the edited text each call, and storing it back keeps what was typed
        // across OnGUI calls.
        achievement1Text = GUILayout.TextField(achievement1Text);
        if (GUILayout.Button("Big Spender", skin.button)) 
        {
            // Empty or non-numeric text reports nothing for that click.
            double achievementValue;
            // With the default text "50", a click reports 50.0 under "BigSpender".
            if (double.TryParse(achievement1Text, out achievementValue))
                AchievementManager.instance.ReportProgress( "BigSpender", achievementValue );
        }
        GUILayout.EndHorizontal();
        GUILayout.Space( 20 );
        
        GUILayout.BeginHorizontal();
        achievement2Text = GUILayout.TextField(achievement2Text);
        if (GUILayout.Button("Mighty Dead", skin.button)) 
        {
            double achievementValue;
            // Behaves the same as Big Spender, but reports under "MightyDead".
            if (double.TryParse(achievement2Text, out achievementValue))
                AchievementManager.instance.ReportProgress( "MightyDead", achievementValue );
        }
        GUILayout.EndHorizontal();
        GUILayout.Space( 60 );
        
        if (GUILayout.Button("Reset Achievements", skin.button)) 
        {
            AchievementManager.instance.ClearAchievments();
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
