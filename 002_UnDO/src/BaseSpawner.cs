/*
 * Drives periodic spawning. Start waits startDelay and tries once, then tries again every
 * spawnCheckInterval for as long as that value is positive. Spawn reads positions from a
 * SpawnPattern on the same GameObject and instantiates a randomly selected prefab at each one,
 * stopping at the first position where IsReadyToSpawn is false. For each unit it runs the
 * OnSpawned hook before raising Spawned. Units made in one Spawn call share a group ID. Subclasses
 * shape the behaviour through IsReadyToSpawn, OnSpawned and SelectPrefab.
 */
using System;
using System.Collections;
using UnityEngine;

public class BaseSpawner : MonoBehaviour
{
	public Transform parentSpawnedTo;
	public GameObject[] prefabs;
	public float spawnCheckInterval;
	public float startDelay;
	protected PL.Prolog mLogger;
	/// <summary>
	/// Grows by one per Spawn call that obtains a pattern, even if no unit was created.
	/// </summary>
	protected int mGroupID;
	public event Action<GameObject, int> Spawned;

	protected virtual IEnumerator Start()
	{
		// mLogger is only assigned here, so it is null until Start runs.
		mLogger = PL.Prolog.AttachLogger(gameObject);
		if (prefabs == null || prefabs.Length == 0)
		{
			mLogger.Error("No prefabs found, canceling spawner.");
			yield break;
		}
		yield return new WaitForSeconds(startDelay);
		if (IsReadyToSpawn())
		{
			Spawn();
		}
		// The interval is reread on each pass: zero or negative means only the single attempt
		// after startDelay.
		while (spawnCheckInterval > 0f)
		{
			yield return new WaitForSeconds(spawnCheckInterval);
			if (IsReadyToSpawn())
			{
				Spawn();
			}
		}
	}

	protected virtual bool IsReadyToSpawn()
	{
		return true;
	}

	protected virtual void OnSpawned(GameObject spawned, int groupId)
	{
		Transform parent = this.parentSpawnedTo;
		if (parent == null)
		{
			parent = base.transform;
		}
		spawned.transform.parent = parent;
	}

	protected virtual GameObject SelectPrefab()
	{
		return prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
	}

	public virtual void Spawn()
	{
		SpawnPattern spawnPattern = GetComponent<SpawnPattern>();
		if (spawnPattern == null)
		{
			mLogger.Warn("No SpawnPattern attached.");
			return;
		}
		Vector3[] pattern = spawnPattern.GetPattern();
		if (pattern == null)
		{
			return;
		}
		Vector3[] positions = spawnPattern.GetPattern();
		for (int i = 0; i < positions.Length; i++)
		{
			Vector3 position = positions[i];
			// Checked per position, so a subclass limit can stop a pattern partway.
			if (!IsReadyToSpawn())
			{
				break;
			}
			GameObject spawned = UnityEngine.Object.Instantiate(SelectPrefab(), position, base.transform.rotation) as GameObject;
			if (spawned != null)
			{
				OnSpawned(spawned, mGroupID);
				if (Spawned != null)
				{
					Spawned(spawned, mGroupID);
				}
			}
		}
		// The early returns above skip this, so a missing component or a null pattern does not use
		// up a group ID.
		mGroupID++;
	}
}
