/*
 * On Start, unless unloadOnStart is cleared, asks Unity to unload assets that nothing references
 * any more.
 */
using UnityEngine;

public class UnusedAssetUnloader : MonoBehaviour {

    public bool unloadOnStart = true;

	void Start () 
    {
        if (unloadOnStart)
        {
            Debug.Log("Unloading unused assets...");
            Resources.UnloadUnusedAssets();
        }
	}
}
