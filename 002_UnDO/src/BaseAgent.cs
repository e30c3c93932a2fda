using UnityEngine;

/// <summary>
/// Defining Update makes Unity call it every frame even though it is empty.
/// </summary>
public abstract class BaseAgent : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
