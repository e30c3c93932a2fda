using UnityEngine;

public class UpScale2X : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    // Only on iOS screens taller than 768 pixels. X and y double, and z is reset to 1.
	    if ((Application.platform == RuntimePlatform.IPhonePlayer) && (Screen.height > 768))
        { //increase size if walls are half size, makes side menu work better as a VN choices screen
            transform.localScale = new Vector3(transform.localScale.x * 2, transform.localScale.y * 2, 1);
        }
	}
}
