/*
 * Draws a single RELEASE button, pushed to the right edge of the screen's left half; clicking it
 * logs the press and asks Unity to unload assets that nothing references.
 */
using UnityEngine;

/// <summary>
/// Resource unload tester.
/// </summary>
public class ResourceUnloadTester : MonoBehaviour 
{
    public GUISkin skin;
    
	void OnGUI() 
    {
        GUILayout.BeginArea( new Rect( 0, 0, Screen.width/2, Screen.height ) );
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginVertical();
        
        if (GUILayout.Button ("RELEASE", skin.button)) 
        {
            Debug.Log( "RELEASE" );
            // The returned operation is not waited on, so the unloading can finish in a later
            // frame.
            Resources.UnloadUnusedAssets();
        }
        
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
    
	void Start () 
    {
        
	}

    void OnClick()
    {
        Debug.Log( "click" );
    }
}
