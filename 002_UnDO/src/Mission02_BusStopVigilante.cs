/*
 * When a collider on layer 19 enters this trigger, spawns the vigilante object at the locator,
 * gives it a search range of 30 and destroys the trigger so it spawns at most once.
 */
using UnityEngine;

public class Mission02_BusStopVigilante : MonoBehaviour 
{
	public GameObject vigilante_locator;
	
	public Object vigilante;
	
	void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.layer == 19)
		{
			if(vigilante_locator != null && vigilante != null)
			{
				var objClone = Instantiate(vigilante, vigilante_locator.transform.position, vigilante_locator.transform.localRotation ) as GameObject;
				var sense = objClone.GetComponent<SenseEnemies>();
				if( sense != null )
				{
					sense.searchRange = 30;
				}
				
				Destroy(gameObject);
			}
		}
	}
}
