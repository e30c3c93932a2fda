/*
 * Plays the named clip on this object's Animation whenever the object receives OnClick.
 */
using UnityEngine;

// Dependencies: none.
public class PlayAnimOnClick : MonoBehaviour {
    public string animationName = "default";
    
    void OnClick() {
        animation.Play(animationName);
    }
}
