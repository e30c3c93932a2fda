/*
 * Scatters a random number of spawn points inside the attached BoxCollider's x-z footprint, or
 * otherwise inside a SphereCollider's circle, keeping accepted points at least minDistance apart.
 * GetPattern chooses the shape and its half extents. VolumeSpawn draws candidates repeatedly, with
 * a limited number of tries per point. GetRandomPosition samples in local space and converts to
 * world space, and IsValid tests each candidate against the points already accepted. A logger is
 * attached on first use, and with neither collider the result is null.
 */
using UnityEngine;
using System.Collections.Generic;
using PL;

public class VolumeSpawnPattern : SpawnPattern 
{
	public enum VolumeType
	{
		Box,
		Circle
	}
	
	protected PL.Prolog mLogger;

	public int spawnCountMin;
	public int spawnCountMax;
	public float minDistance = 1;
	
	/// <summary>
	/// Reassigned on every GetPattern call; Circle is only the starting value.
	/// </summary>
	private VolumeType volumeType = VolumeType.Circle;

	public override Vector3[] GetPattern()
	{
		if (mLogger == null)
		{
			mLogger = PL.Prolog.AttachLogger(gameObject);
		}
		
		Vector2 range = Vector2.zero;
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			SphereCollider sphere = GetComponent<SphereCollider>();
			if (sphere == null)
			{
				mLogger.Warn("No BoxCollider OR SphereCollider found. VolumeSpawner will not run.");
				return null;
			}
			// The radius fills both components, but only range.x is read for the circle shape.
			range = new Vector2(sphere.radius, sphere.radius);
			volumeType = VolumeType.Circle;
		}
		else
		{
			// Half sizes are used because GetRandomPosition samples from -range to +range around
			// the local origin.
			range = new Vector2(box.size.x / 2.0f, box.size.z / 2.0f);
			volumeType = VolumeType.Box;
		}
		
		return VolumeSpawn(range);
	}
	
	private Vector3[] VolumeSpawn(Vector2 range)
	{
		// Integer Random.Range excludes the maximum, so min 3 and max 6 yields 3, 4 or 5 points,
		// and equal bounds yield exactly that count.
		int spawnCount = Random.Range(spawnCountMin, spawnCountMax);
		List<Vector3> retVal = new List<Vector3>(spawnCount);
		// Tries allowed per point. With 5 points, each point gets up to 15 candidates.
		int maxIterations = 10 + spawnCount;

		for(int i = 0; i < spawnCount; i++)
		{
			Vector3 newPosition;

			int numIterations = 0;
			do
			{
				newPosition = GetRandomPosition(range);
				numIterations++;
			} while (numIterations < maxIterations && !IsValid(newPosition, retVal));
			
			// With a limit of 15, integer halving gives 7, so 7 or more tries logs a warning.
			// Reaching 15 tries gives up and returns only the points placed so far.
			if (numIterations >= maxIterations / 2)
			{
				if (numIterations >= maxIterations)
				{
					mLogger.Warn("VolumeSpawner reached max iterations (" + maxIterations + ") after " + i + " items and couldn't spawn more within distance constraint. Make sure the distance and collider size are sparse enough.");
					return retVal.ToArray();
				}
				else
				{
					mLogger.Warn("VolumeSpawner took " + numIterations + " iterations after " + i + " items to find a spot within distance constraint. A couple of these messages are ok, but make sure the distance and collider size are sparse enough.");
				}
			}
			
			retVal.Add(newPosition);
		}

		return retVal.ToArray();
	}
	
	private Vector3 GetRandomPosition(Vector2 range)
	{
		if (volumeType == VolumeType.Circle)
		{
			Vector2 point = Random.insideUnitCircle;
			// Scales the unit-circle sample by the radius and places it in the local x-z plane
			// before converting to world space.
			return transform.TransformPoint(new Vector3(point.x * range.x, 0, point.y * range.x));
		}
		else if (volumeType == VolumeType.Box)
		{
			Vector3 point = new Vector3(Random.Range(-range.x, range.x), 0, Random.Range(-range.y, range.y));
			return transform.TransformPoint(point);
		}
		else
		{
			mLogger.Error("Unsupported VolumeType");
			return Vector3.zero;
		}
	}

	private bool IsValid(Vector3 position, List<Vector3> constraints)
	{
		// Comparing squared distances avoids square roots. A minDistance of 0 accepts every
		// candidate, since no squared distance is below 0.
		float dist_sqr = minDistance * minDistance;
		
		for (int i = 0; i < constraints.Count; ++i)
		{
			if (Vector3.SqrMagnitude(position - constraints[i]) < dist_sqr)
			{
				return false;
			}
		}
		return true;
	}
}
