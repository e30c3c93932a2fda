using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns one unit per SpawnPattern position; each Spawn call forms one group with its own id.
/// </summary>
public class BaseSpawner : MonoBehaviour
{
	public Transform parentSpawnedTo;
	public GameObject[] prefabs;
	public float spawnCheckInterval;
	public float startDelay;
	protected PL.Prolog mLogger;
	protected int mGroupID;
	public event Action<GameObject, int> Spawned;

	/// <summary>
	/// After startDelay one spawn is attempted. A spawnCheckInterval of 0 or less means no further
	/// attempts.
	/// </summary>
	protected virtual IEnumerator Start()
	{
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
		Transform transform = this.parentSpawnedTo;
		if (transform == null)
		{
			transform = base.transform;
		}
		spawned.transform.parent = transform;
	}

	protected virtual GameObject SelectPrefab()
	{
		return prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
	}

	public virtual void Spawn()
	{
		SpawnPattern component = GetComponent<SpawnPattern>();
		if (component == null)
		{
			mLogger.Warn("No SpawnPattern attached.");
			return;
		}
		Vector3[] pattern = component.GetPattern();
		if (pattern == null)
		{
			return;
		}
		Vector3[] array = component.GetPattern();
		for (int i = 0; i < array.Length; i++)
		{
			Vector3 position = array[i];
			// Readiness is checked per position, so a pattern may be only partly filled.
			if (!IsReadyToSpawn())
			{
				break;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(SelectPrefab(), position, base.transform.rotation) as GameObject;
			if (gameObject != null)
			{
				// OnSpawned runs before Spawned, so listeners receive an object that is already
				// parented and configured.
				OnSpawned(gameObject, mGroupID);
				if (Spawned != null)
				{
					Spawned(gameObject, mGroupID);
				}
			}
		}
		// The id advances even when nothing was spawned, but not when there is no pattern.
		mGroupID++;
	}
}
