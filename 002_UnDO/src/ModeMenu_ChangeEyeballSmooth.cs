/*
 * Sets the eyeball's EyeballTargeting smooth value to 20 and logs the change.
 */
using UnityEngine;

public class ModeMenu_ChangeEyeballSmooth : MonoBehaviour {

    public GameObject eyeball;

    void ChangeEyeballSmooth()
    {
        Debug.Log("ChangeEyeballSmooth");
        eyeball.GetComponent<EyeballTargeting>().smooth = 20;
    }
}
