using UnityEngine;

/**
 * This is a game object that will initialize the GameSessionManager.
 * It is a singleton, so it will only create one instance.
 * It can be attached to any object in the game, scene, prefabs, etc.
 */
public class GameSessionInitializer : MonoBehaviour
{
    //Should drag and drop a prefab into here.
    public GameSessionManager gameSessionPrefab;

	void Awake ()
    {
        //If the singleton has not been initialized, let's initialize it.
        if(GameSessionManager.Instance == null)
        {
            // The spawned manager sets Instance in its own Awake. Initializers in later scenes
            // then find it and skip this.
            Instantiate(gameSessionPrefab);
        }
        //Otherwise do nothing, as the game session manager already exists.
    }
	
}
