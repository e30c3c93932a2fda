/*
 * Builds a grid of xCount by yCount world-space points over the attached BoxCollider's x-z
 * footprint, with random jitter on each point. If the collider is missing, Start logs a warning
 * and GetPattern returns null.
 */
using UnityEngine;

public class GridSpawnPattern : SpawnPattern 
{
	public int xCount;
	public int yCount;
	public Vector2 maxPerturbVector;
	
	private BoxCollider mCollider;

	protected void Start()
	{
		mCollider = GetComponent<BoxCollider>();
		if (mCollider == null)
		{
			PL.PrologManager.Warn("GridSpawnPattern has no BoxCollider attached, can't use.", gameObject);
		}
	}

	public override Vector3[] GetPattern()
	{
		if (mCollider == null)
		{
			return null;
		}
		
		Vector3[] pattern = new Vector3[xCount * yCount];
		
		int count = 0;
		for (int i = 0; i < yCount; i++)
		{
			for (int j = 0; j < xCount; j++)
			{
				// Normalised offset. For yCount 4, i runs from 0 to 3 and gives -0.5, -0.25, 0 and
				// 0.25, so rows start at the box's minimum edge and stop one step short of the
				// maximum edge.
				float z = (i - (yCount / 2f)) / yCount;
				float x = (j - (xCount / 2f)) / xCount;
				z = z * mCollider.size.z + mCollider.center.z;
				x = x * mCollider.size.x + mCollider.center.x;
				
				// The jitter is uniform within plus or minus maxPerturbVector. Its y component is
				// applied to z, and height stays at local zero.
				Vector3 perturbVector = new Vector3(Random.Range(-maxPerturbVector.x, maxPerturbVector.x), 0, Random.Range(-maxPerturbVector.y, maxPerturbVector.y));
				
				Vector3 pointLocalSpace = new Vector3(x, 0, z) + perturbVector;
				// Converting from the collider's local space makes the grid follow the object's
				// position, rotation and scale.
				pattern[count++] = transform.TransformPoint(pointLocalSpace);
			}	
		}
		
		return pattern;
	}

}
