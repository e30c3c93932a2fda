/*
 * Starts a bus scene from a trigger volume. A collider outside filterLayer starts a run that
 * spawns 3 to 5 random pedestrians on random run paths and then drives the bus off. A collider
 * inside filterLayer queues the bus exit at once. Either way, _dirty then blocks later entries.
 */
using UnityEngine;
using System.Collections;

public class Mission03_busTrigger : MonoBehaviour
{
    public GameObject bus;
    public GameObject[] humanSpawnPoint;
    public GameObject[] pedestrians;
    public ScriptedSequence[] runPath;
    public LayerMask filterLayer;
	
	bool _dirty = false;

    void OnTriggerEnter (Collider other)
    {
        // In the check below, layer n matches when bit n of filterLayer.value is set; for example,
        // layer 8 tests the value 256.
        Debug.Log("TRIGGER ENTER============" + filterLayer.value);
        // Check if the Layerfilter contains the 
        //current layer of the colling gameObject.
		if((filterLayer.value & (1 << other.gameObject.layer)) != 0  && !_dirty) 
        {
			bus.animation.PlayQueued("busExitPath");
			_dirty = true;
			Debug.Log ("Dirty!");
        }
		else if(!_dirty)
		{
	    	StartCoroutine(DoBusStuff());
		}
    }

    IEnumerator DoBusStuff()
    {
		yield return new WaitForSeconds(2.0f);
		
        Debug.Log("Correct layer filter");
        int _randPedestrianGenerator = Random.Range(3, 6);
        for (int x = 0; x < _randPedestrianGenerator; x++)
        {
            GameObject spawnPoint = humanSpawnPoint[Random.Range(0, humanSpawnPoint.Length)];
			
            GameObject tempPed = Instantiate(pedestrians[Random.Range(0, pedestrians.Length)], spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;

            SequenceBehavior sb = tempPed.AddComponent<SequenceBehavior>();
			sb.enabled = true;
            sb.scriptedSequence = runPath[Random.Range(0, runPath.Length)];
            sb.isInterruptible = true;
			// _dirty is set only after the 2-second wait and the first spawn, so each entry before
			// then starts another run.
			_dirty = true;

            yield return new WaitForSeconds(1.5f);
        }

        yield return new WaitForSeconds(5.0f);
        bus.animation.Play("busExitPath");

    }
}
