/*
 * Picks spawnCount distinct points at random and returns their world positions. With no points
 * assigned it falls back to this transform, and the count is clamped to the number of points.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointSpawnPattern : SpawnPattern
{
	public Transform[] spawnPoints;
	public int spawnCount;

	public override Vector3[] GetPattern()
	{
		if (spawnPoints.Length <= 0)
		{
			// Replaces the configured array with this transform, so later calls reuse that single
			// point.
			spawnPoints = new Transform[1];
			spawnPoints[0] = transform;
		}
		
		if (spawnCount > spawnPoints.Length)
		{
			spawnCount = spawnPoints.Length;
		}
		
		if (spawnCount <= 0)
		{
			return new Vector3[0];
		}
		
		List<Transform> points = new List<Transform>(spawnPoints);
		Vector3[] spawns = new Vector3[spawnCount];
		for (int i = 0; i < spawnCount; ++i)
		{
			int index = Random.Range(0, points.Count);
			Transform point = points[index];
			// Removing each pick prevents duplicates. With 3 points and spawnCount 2, the second
			// pick draws from the 2 that remain.
			points.RemoveAt(index);
			spawns[i] = point.position;
		}
		return spawns;
	}
}
