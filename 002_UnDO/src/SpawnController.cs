using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In Awake, enables numSpawnersToEnable distinct spawners chosen at random, and also activates
/// their GameObjects when enableGameObjects is set. A count above the array length triggers a
/// warning and is clamped.
/// </summary>
public class SpawnController : MonoBehaviour 
{
	public BaseSpawner[] spawners;
	public int numSpawnersToEnable;
	public bool enableGameObjects = false;
	
	void Awake()
	{
		if (numSpawnersToEnable > spawners.Length)
		{
			PL.PrologManager.Warn("numSpawnersToEnable is larger than spawnPoints.Length. Reducing to 100%", this.gameObject);
			numSpawnersToEnable = spawners.Length;
		}
		
		List<BaseSpawner> spawnList = new List<BaseSpawner>(spawners);
		for (int i = 0; i < numSpawnersToEnable; ++i)
		{
			// Integer Random.Range excludes the upper bound, so the index always lies within the
			// shrinking list. Removing the pick keeps choices distinct, but null entries still use
			// up a pick.
			int index = Random.Range(0, spawnList.Count);
			SetupSpawnPoint(spawnList[index]);
			spawnList.RemoveAt(index);
		}
	}
	
	void SetupSpawnPoint(BaseSpawner sp)
	{
		if (sp != null)
		{
			if (enableGameObjects)
			{
				sp.gameObject.SetActive(true);
			}
			sp.enabled = true;
		}
	}
}
