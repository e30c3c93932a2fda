/*
 * Calls DoAmbulanceArrival the first time a collider on the Zombies layer enters, then destroys
 * this trigger; onlyOnce guards repeat entries.
 */
using UnityEngine;

public class Mission02_LeavingBriansTrigger : MonoBehaviour 
{
	 bool onlyOnce;
	
	public Mission02 mission02;
	
	void OnTriggerEnter( Collider other ) 
	{
		if(!onlyOnce)
		{
			if( other.gameObject.layer == LayerMask.NameToLayer("Zombies"))
			{
				mission02.DoAmbulanceArrival();
				onlyOnce = true;
				Destroy(gameObject);
			}
		}
	}
	
}
