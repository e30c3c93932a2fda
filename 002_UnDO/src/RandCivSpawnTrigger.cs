/*
 * The first collider on filterLayer to enter spawns a random pedestrian prefab at spawnPoint and
 * gives it a SequenceBehavior with a random runPath; once _dirty is set, no later entry spawns
 * anything.
 */
using UnityEngine;
using System;

public class RandCivSpawnTrigger : MonoBehaviour 
{
	public GameObject spawnPoint;
    public GameObject[] pedestrians;
    public ScriptedSequence[] runPath;
    public LayerMask filterLayer;

    private bool _dirty = false;

    private void OnTriggerEnter(Collider other)
    {
        if ((filterLayer.value & (1 << other.gameObject.layer)) != 0)
        {
            if (!_dirty)
            {
                createRandCiv();
                _dirty = true;
            }
        }
    }

    void createRandCiv() 
    {
        // The integer Random.Range excludes its maximum, so Range(0, 1) always returns 0 and the
        // loop runs once, spawning one civilian.
        int rndCount = UnityEngine.Random.Range(0, 1);
        for (int i = 0; i <= rndCount; i++) 
        {
            var rndCivPart = UnityEngine.Random.Range(0, pedestrians.Length);
            GameObject civ = Instantiate(pedestrians[rndCivPart], spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
            SequenceBehavior newBehavior = civ.AddComponent<SequenceBehavior>();
            
            newBehavior.enabled = true;

            int randomIndex = UnityEngine.Random.Range(0, runPath.Length);
            newBehavior.scriptedSequence = runPath[randomIndex];
            newBehavior.isInterruptible = true;

            _dirty = true;
        }
    }
}
