/*
 * Logs each gesture reported by the TapRecognizer on this object, using this object as the log
 * context.
 */
using UnityEngine;

public class TapTest : MonoBehaviour {

    void Awake() {
        GetComponent<TapRecognizer>().OnGesture += HandleOnGesture;
    }

    void HandleOnGesture(TapGesture gesture) {
        Debug.Log("HandleGesture: " + gesture, gameObject);

    }

    void OnTap() {
        Debug.Log("Tapped that", gameObject);
    }

}
