using System;
using UnDO;
using UnityEngine;

/// <summary>
/// Lobs a projectile in a ballistic arc at a fixed launch angle instead of a hitscan shot.
/// </summary>
public class SpitWeapon : RangedWeapon
{
	public Transform projectileTemplate;
	public float projectileSpeed;
	public float projectileAngle;
	public string originName = "RightHand";
	
	public event Action ProjectileLaunched;
	public event Action AttackEnded;
	
	public override void DoDamage(BaseCharacter enemyAgent)
	{
		Transform origin = FindTracerOrigin(originName);
		if(null == origin){
			origin = transform;
		}

		// Short bursts of explanation
		// projectileSpeed is the magnitude of the velocity
		// projectileAngle is the angle of the trajectory toward the target

		// Calculate the trajectory as facing the downrange target 
		// and going upwards at just the right velocity to get
		// there in an arc
		Vector3 delta = enemyAgent.transform.position - origin.position;
		// Example: at 45°, 10 m flat distance and 0 elevation, tan is 1, delta becomes (10 flat,
		// 10 up), and the speed is sqrt(10 * 9.81 / 1), about 9.9 m/s.
		float elevation = delta.y;
		delta.y = 0;
		float dist = delta.magnitude;
		float rad = projectileAngle * Mathf.Deg2Rad;
		float tanAngle = Mathf.Tan(rad);
		delta.y = dist * tanAngle;
		// Height difference is folded into an equivalent flat range for the level-ground formula
		// v² = range * g / sin(2θ).
		dist += elevation/tanAngle;
		float magnitude = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2*rad));
		Vector3 velocity = magnitude * delta.normalized;
		
		Transform projectile = Instantiate(projectileTemplate, origin.position,
			Quaternion.LookRotation(velocity)) as Transform;
		// Velocity is set directly, so after launch only gravity shapes the arc.
		projectile.rigidbody.velocity = velocity;
		if(projectile.GetComponent<Projectile>() != null){
			projectile.GetComponent<Projectile>().owner = owner;
		}
		if (ProjectileLaunched != null)
		{
			ProjectileLaunched();
		}
	}
	
	public override void EndAttack()
	{
		base.EndAttack();
		if (AttackEnded != null)
		{
			AttackEnded();
		}
	}
}
