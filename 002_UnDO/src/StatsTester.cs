/*
 * A debug panel for the StatsManager instance. The left column shows fleshSpent and tankKills, and
 * the right column has buttons that increment, zero or save those stats, plus a text field whose
 * value can be written into fleshSpent.
 */
using UnityEngine;

/// <summary>
/// Stats GUI Tester
/// </summary>
public class StatsTester : MonoBehaviour 
{
    public GUISkin skin;
	
    private string statName = string.Empty;
    private string statValue = string.Empty;

    void OnGUI() 
    {
        GUILayout.BeginArea( new Rect( 0, 0, Screen.width, Screen.height ) );
        GUILayout.BeginHorizontal();
        
        GUILayout.BeginVertical();
        
        // Stats are read again on every OnGUI call, so a button press shows up on the next
        // repaint. The returned text is thrown away, so edits to these fields do not stick.
        string stat = "Flesh Spent: " + StatsManager.Instance.GetStat("fleshSpent");
        GUILayout.TextField( stat );

        stat = "Tank Kills: " + StatsManager.Instance.GetStat("tankKills");
        GUILayout.TextField( stat );
        
        GUILayout.EndVertical();
        
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical();
        
        if (GUILayout.Button("Use Flesh", skin.button)) 
        {
            // Each click adds 100, for example 0 → 100 → 200; Clear Flesh and "clear" both write
            // 0.
            StatsManager.Instance.IncrementStat( "fleshSpent", 100 );
        }
        GUILayout.Space( 20 );

        if (GUILayout.Button("Clear Flesh", skin.button)) 
        {
            StatsManager.Instance.SetStat( "fleshSpent", 0 );
        }
        GUILayout.Space( 20 );
        
        if (GUILayout.Button("Add Tank Kill", skin.button)) 
        {
            StatsManager.Instance.IncrementStat( "tankKills", 1 );
        }
        GUILayout.Space( 20 );
        
        if (GUILayout.Button("Clear Tank Kill", skin.button)) 
        {
            StatsManager.Instance.SetStat( "tankKills", 0 );
        }
        GUILayout.Space( 20 );
        
        if (GUILayout.Button("Save Stats State", skin.button)) 
        {
            // Only this button calls SaveStats; the other buttons change the stats without saving
            // them.
            StatsManager.Instance.SaveStats();
        }
        GUILayout.Space( 60 );
        
        GUILayout.BeginHorizontal();
        statName = GUILayout.TextField(statName);
        statValue = GUILayout.TextField(statValue);
        GUILayout.EndHorizontal();
        GUILayout.Space( 20 );
        
        GUILayout.BeginHorizontal();
        
        // Sets fleshSpent to the typed value rather than adding it. The initial empty field and
        // non-numeric text set nothing.
        if (GUILayout.Button("add", skin.button))
        {
            double value;
            // Typing 250 and pressing add makes fleshSpent 250, whatever its earlier value.
            if (double.TryParse(statValue, out value))
                StatsManager.Instance.SetStat( "fleshSpent", value );
        }
        
        if (GUILayout.Button("clear", skin.button))
        {
            StatsManager.Instance.SetStat( "fleshSpent", 0 );
        }
        GUILayout.EndHorizontal();        
        
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
