/*
 * When its animation event fires, turns on carving for the NavMeshObstacle on each listed object;
 * objects without an obstacle are skipped.
 */
using UnityEngine;

public class AnimEvent_EnableNavmeshCarving : MonoBehaviour {
	
	public GameObject[] objectsToEnableForCarving;
	
	void DoEnableNavmeshCarving()
	{
		if (objectsToEnableForCarving.Length >= 0) {
			foreach (GameObject obj in objectsToEnableForCarving) {
				NavMeshObstacle navMeshObstacle = obj.GetComponent<NavMeshObstacle>();
				if (navMeshObstacle != null) {
					navMeshObstacle.carving = true;
				}
			}
		}
	}
	
}
