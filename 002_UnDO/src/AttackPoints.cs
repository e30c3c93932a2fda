/*
 * Collects the AttackPoint on each direct child in Awake and hands out the first active one. An
 * AttackPoint deactivates itself once it reaches its attacker limit, so GetPoint skips full
 * points.
 */
using UnityEngine;
using System.Collections.Generic;

// Description:
// Game level designers put this on a parent of all the attackpoint game objects.
public class AttackPoints : MonoBehaviour {
	
	AttackPoint[] attackPoints;
	
	/// <summary>
	/// Only drawn as gizmos here.
	/// </summary>
	public List<Ray> MissedRays = new List<Ray> ();

	public AttackPoint[] Points {
		get {
			return attackPoints;
		}
	}
	
	/// <summary>
	/// Searches in child order and returns null when every point is inactive.
	/// </summary>
	public AttackPoint GetPoint(){
		for(int q = 0; q < attackPoints.Length; q++){
			if(attackPoints[q].gameObject.activeSelf)
				return attackPoints[q];
		}
		
		return null;
	}

	void Awake()
	{
		Transform t = transform;
		attackPoints = new AttackPoint[t.childCount];
		for(int i=0; i < t.childCount; ++i)
		{
			// A child without an AttackPoint leaves a null entry.
			attackPoints[i] = t.GetChild(i).GetComponent<AttackPoint>();
		}
	}
	
	void OnDrawGizmos(){	
		foreach(Transform t in transform.GetComponentInChildren<Transform>()){
			Gizmos.DrawWireSphere(t.position, 0.5f);
		}
		
		foreach(Ray r in MissedRays){
			Gizmos.DrawRay(r);
		}
	}
}
