/*
 * When a collider on a layer in filterLayer enters, the pedestrian gets a new interruptible
 * SequenceBehavior following runPath. Each matching entry adds another such component.
 */
using UnityEngine;

public class Mission04_runnerTrigger : MonoBehaviour {

    public GameObject pedestrian;
    public ScriptedSequence runPath;

    public LayerMask filterLayer;

    void OnTriggerEnter(Collider other)
    {
        Debug.Log(filterLayer.value);
        // Logs the mask's bits for layers 19 and 16.
        Debug.Log("First Layer Compare === >" + (filterLayer.value & (1 << 19)));
        Debug.Log("Second layer Value ===> " + (filterLayer.value & (1 << 16)));
        // Check if the Layerfilter contains the 
        //current layer of the colling gameObject.
		if((filterLayer.value & (1 << other.gameObject.layer)) != 0 )
        {
            Debug.Log("Correct layer filter");
            Debug.Log(other.gameObject.name);
            SequenceBehavior sb = pedestrian.AddComponent<SequenceBehavior>();
            sb.scriptedSequence = runPath;
            sb.isInterruptible = true;
        }
    }
}
