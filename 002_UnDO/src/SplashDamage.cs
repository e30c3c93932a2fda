/*
 * The intro sentence needs no more, beyond this: the caller supplies the center and one character
 * to skip, and the blast radius also limits the knockback force.
 */
using UnityEngine;
using UnDO;
using System.Collections.Generic;

/// <summary>
/// Damages every BaseCharacter within radius on layerMask but the one to ignore, then destroys its
/// own object once its particle effect has played.
/// </summary>
public class SplashDamage : MonoBehaviour
{
    public LayerMask layerMask;
	public float radius;
	public float damage;
	public float stunSeconds;
	public float force;
	public BaseCharacter owner;
    private ParticleSystem mParticleSystem;
	
	void Start() {
        mParticleSystem = particleSystem;
    }
	
	public void DoDamage(BaseCharacter ignoreTarget, Vector3 position)
	{
        // The hits are copied into a list before the loop, because the damage calls may change
        // characters while it runs.
        List<BaseCharacter> targets = new List<BaseCharacter>(GameUtil.OverlapSphere<BaseCharacter>(position, radius, layerMask));

		foreach(BaseCharacter target in targets)
		{
			if(target == ignoreTarget)
				continue;
			
			// There is no weapon on this hit, only the owner as attacker, and the damage is cut to
			// an int, so 7.9 deals 7.
			WeaponHit hit = new WeaponHit((int)damage, null, target, owner);
			hit.IsCrippling = true;
			hit.StunSeconds = stunSeconds;
			target.DoDamage(hit);
			
			// Knockback is applied only to characters killed by this blast. With a ragdoll, every
			// rigidbody under Hips is pushed; otherwise only the character's own rigidbody is.
			if(!target.IsAlive){
				RagdollControl ragdoll = target.GetComponent<RagdollControl>();
				if(ragdoll != null){
					Rigidbody[] rigidbodies = ragdoll.Hips.GetComponentsInChildren<Rigidbody>();
					for(int i = 0; i < rigidbodies.Length; i++){
						rigidbodies[i].AddExplosionForce(force, position, radius);
					}
				} else {
					Rigidbody rb = target.rigidbody;
					if(null != rb){
						rb.AddExplosionForce(force, position, radius);
					}
				}
			}
		}
		
		if(null != mParticleSystem){
			mParticleSystem.Play();
		}
		
		// The object stays until the effect has finished. For example, a 1 s duration plus a 0.5 s
		// particle lifetime keeps it for 1.5 s; with no particle system it is destroyed at once.
		Destroy(gameObject, null != mParticleSystem ? mParticleSystem.duration + mParticleSystem.startLifetime : 0f);
	}
}
