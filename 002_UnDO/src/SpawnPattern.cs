/*
 * Abstract base component whose subclasses supply an array of spawn positions through GetPattern.
 */
using UnityEngine;

public abstract class SpawnPattern : MonoBehaviour {
	
	public abstract Vector3[] GetPattern();
}
