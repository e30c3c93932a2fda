/*
 * In Awake, activates numObjectsToEnable distinct GameObjects chosen at random, clamping the count
 * to the array length with a warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnObjectController : MonoBehaviour 
{
	public GameObject[] spawnObjects;
	public int numObjectsToEnable;

	void Awake()
	{
		if (numObjectsToEnable > spawnObjects.Length)
		{
			PL.PrologManager.Warn("numObjectsToEnable is larger than spawnPoints.Length. Reducing to 100%", this.gameObject);
			numObjectsToEnable = spawnObjects.Length;
		}
		
		List<GameObject> spawnList = new List<GameObject>(spawnObjects);
		for (int i = 0; i < numObjectsToEnable; ++i)
		{
			int index = Random.Range(0, spawnList.Count);
			// Null entries still use up a pick, so fewer objects than requested may end up active.
			SetupSpawnPoint(spawnList[index]);
			spawnList.RemoveAt(index);
		}
	}

	void SetupSpawnPoint(GameObject sp)
	{
		if (sp != null)
		{
			sp.SetActive(true);
		}
	}
}
