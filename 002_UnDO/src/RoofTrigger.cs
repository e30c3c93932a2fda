/*
 * Forwards enter, stay and exit events to the RoofTriggerController on each listed roof, but only
 * for colliders that the RTS player manager reports as controlled zombies.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoofTrigger : MonoBehaviour 
{
    public List<GameObject> roofs = new List<GameObject>();
	public bool isReverbZoneTrigger;
    private List<RoofTriggerController> roofControllers = new List<RoofTriggerController>();
	
	void Start() 
	{
        // Controllers are gathered once here, so a roof added to the list later, or one without
        // the component, never receives events.
        foreach (GameObject g in roofs)
        {
            if (g.GetComponent<RoofTriggerController>() != null) 
            { 
                roofControllers.Add(g.GetComponent<RoofTriggerController>());
            }
        }
	}
	
	void OnTriggerEnter( Collider other )
	{
        if (isValidTrigger(other))
        {
            foreach (RoofTriggerController r in roofControllers)
            {
                r.OnEnter(other);
            }
		}
	}
	
	void OnTriggerExit( Collider other )
	{
        if (isValidTrigger(other))
        {
            foreach (RoofTriggerController r in roofControllers)
            {
                r.OnExit(other);
            }
		}
	}
	
	void OnTriggerStay( Collider other )
	{
        if (isValidTrigger(other))
        {
            foreach (RoofTriggerController r in roofControllers)
            {
                r.OnStay(other);
            }
		}
	}

    bool isValidTrigger( Collider other)
    {
        // When PlayerManager.Instance is any other type, every collider is rejected and no roof
        // reacts.
        if (PlayerManager.Instance is RtsPlayerManager)
        {
            RtsPlayerManager player = (RtsPlayerManager)PlayerManager.Instance;
            
            if (player.IsControlledZombie(other.gameObject))
            {
                return true;
            }
        }
        return false;
    }
}
