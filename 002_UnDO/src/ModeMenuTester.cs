/*
 * Covers the screen with two empty full-height buttons side by side, except on the iPhone player,
 * where neither is drawn. Clicking the first plays the human menu animations; clicking the second
 * plays the undead ones. The camera is located by its MainCamera tag in Start.
 */
using UnityEngine;

public class ModeMenuTester : MonoBehaviour
{
    public GameObject humanButton;
    public GameObject undeadButton;
    public GameObject spotlightUpper;
    public GameObject spotlightLower;
    public GameObject gear;
    public GameObject eyeball;
    public GUIStyle style = null;

    GameObject mainCamera;
    bool animating = false;

    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void OnGUI()
    {
        // Replaces the button style of the current global GUI skin with the assigned style on
        // every GUI call.
        GUI.skin.button = style;

        // -1 means nothing was clicked during this call, 0 is human and 1 is undead.
        int picked = -1;

        Rect buttonArea = new Rect(0, 0, Screen.width, Screen.height);
        GUILayout.BeginArea(buttonArea);
        GUILayout.BeginHorizontal();

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // Empty labels with a minimum height equal to the screen height turn each button into
            // a full-height strip.
            if(GUILayout.Button("", 
                GUILayout.MinHeight(Screen.height)))
            {
                picked = 0; // human
            }
    
            if (GUILayout.Button("", 
                GUILayout.MinHeight(Screen.height)))
            {
                picked = 1; // undead
            }
        }

        if (picked >= 0 && !animating)
        {
            DoTestAnim(picked);
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Button 0 plays the human press, the gear spin, crossfades on both spotlights and the camera
    /// move. Button 1 plays the undead press and the camera move, then starts eyeball tracking. Any
    /// other value only logs.
    /// </summary>
    void DoTestAnim(int button)
    {
        if (button == 0)
        {
            Debug.Log("OnGUI(): Picked Human");
            humanButton.animation.Play("human_press");
            gear.animation.Play("gear_spin");
            // CrossFade blends from the clip already playing on the spotlight instead of cutting
            // straight to the new one.
            spotlightLower.animation.CrossFade("spotlight_lower_humanPress");
            spotlightUpper.animation.CrossFade("spotlight_upper_humanPress");
            mainCamera.animation.Play("camera_human");
        }
        else if (button == 1)
        {
            Debug.Log("OnGUI(): Picked UnDead");
            undeadButton.animation.Play("undead_press");
            mainCamera.animation.Play("camera_undead");
            // Requires an EyeballTargeting component on eyeball. If GetComponent returns null,
            // this line throws.
            eyeball.GetComponent<EyeballTargeting>().StartTracking();
        }
        else
        {
            Debug.Log("Incorrect mode value in SetMode()");
        }

   }
}
