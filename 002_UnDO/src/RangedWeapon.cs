/*
 * Fires hitscan shots with visible tracers and distance-based damage falloff. BeginAttack chooses
 * the tracer origin (muzzleFlash, then attachmentName, then the LeftHandIndex3 bone) and a target
 * bone, and stores them in _tracerOrigin and _targetOrigin. DoDamage reads both fields, so it
 * depends on an earlier BeginAttack. DoDamage raycasts from the origin to the target. If something
 * blocks the ray, it plays a tracer to the blocking point and an impact effect there. Otherwise it
 * scales the damage by the falloff curve and plays hit effects on the target.
 */
using UnityEngine;
using UnDO;

public class RangedWeapon : BaseWeapon
{
    public GameObject tracerEffect;
	public GameObject hitEffect;
	public GameObject hitEffectCritical;
	public GameObject concreteHitEffect;
	/// <summary>
	/// -1 selects every layer; shots always pass the IgnoreBullets layer.
	/// </summary>
	public LayerMask layerMask = -1;
	
	/// <summary>
	/// Assigned in OnStart.
	/// </summary>
	protected CombatBehavior _combatBehavior;

	/// <summary>
	/// Carries the result of the last DoDamage raycast into the next BeginAttack.
	/// </summary>
	bool _didHitObstruction = false;
	
	protected Transform _tracerOrigin = null;
	protected Transform _targetOrigin = null;

	/// <summary>
	/// The curve gives the fraction of damage lost at each normalized range. The default is flat at
	/// 0, so damage is never reduced unless the curve is edited.
	/// </summary>
	public AnimationCurve damageFalloffCurve =
		AnimationCurve.Linear(0f, 0f, 1f, 0f);

	protected override void OnStart()
	{
		base.OnStart();
		_combatBehavior = owner.GetComponent<CombatBehavior>();
		// Removes the IgnoreBullets layer from the mask, so raycasts never stop on colliders in
		// that layer.
		layerMask &= ~GameUtil.LayerIgnoreBulletsMask;
		
		Initialize();
	}
	
	public override BeginAttackResult BeginAttack(Transform target)
	{
		BeginAttackResult canAttack = CanBeginAttack(target);
		if (canAttack != BeginAttackResult.Success)
			return canAttack;
		
		if(muzzleFlash != null){
			_tracerOrigin = muzzleFlash;
		} else if(!string.IsNullOrEmpty(attachmentName))
		{
			_tracerOrigin = FindTracerOrigin(attachmentName);
		} else  {
			_tracerOrigin = FindTracerOrigin("LeftHandIndex3");
			mLogger.Info("Could not find muzzleFlash transform, looking for LeftHandIndex3 instead.");
		}
		
		_targetOrigin = GetShotDestination(target);
		
		// Line of sight is checked again only when the previous shot was blocked, and a blocked
		// line makes the attack return CannotReachTarget.
		if (_didHitObstruction)
		{
			RaycastHit hit;
			_didHitObstruction =
				CheckForObstruction(_targetOrigin, out hit);
			if (_didHitObstruction)
			{
				mLogger.Debug("Target obstructed by " + hit.collider);
				return BeginAttackResult.CannotReachTarget;
			}
		}
		
		ZombieAnimationSynchronizer zombieAnimSynchron =
			owner.GetComponent<ZombieAnimationSynchronizer>();
		if (zombieAnimSynchron != null)
		{
			zombieAnimSynchron.ResetState();
			zombieAnimSynchron.PlayRanged(
				ZombieAnimationSynchronizer.BlendFlags.Blend |
				 ZombieAnimationSynchronizer.BlendFlags.Rewind);
		}
		
		return base.BeginAttack(target);
	}
	
	public override void DoDamage(BaseCharacter target)
	{
		if (_tracerOrigin != null && tracerEffect != null)
		{
			Vector3 position = _targetOrigin.position;
			RaycastHit hit;
			_didHitObstruction =
				CheckForObstruction(_targetOrigin, out hit);
			if (_didHitObstruction)
			{
				mLogger.Debug("Shot obstructed by " + hit.collider);
				position = hit.point;
			}
			
			float range = Vector3.Distance(
				_tracerOrigin.position, position);
			// tracer speed is 100 m/s
			float duration = range / 100;
			
			Quaternion lookRotation = Quaternion.LookRotation(
				position - _tracerOrigin.position,
				Vector3.up);
			
			GameObject effect = PlayWeaponFX(
				tracerEffect, _tracerOrigin.position, lookRotation, true);
			if (effect != null)
				effect.GetComponent<DestroyParticlesAfterTime>()
					.DestroyTime = duration;
			if (_didHitObstruction)
			{
				Quaternion hitRotation =
					Quaternion.LookRotation(hit.normal);
				PlayWeaponFX(concreteHitEffect, position, hitRotation, true);
			} else
			{
				float dmg = damage;
				// Maps range onto 0..1 between minimumRange and the weapon's range. With
				// minimumRange 2 and range 22, a 12 m shot gives 0.5. If the curve returns 0.3
				// there, the factor is 0.7 and 10 damage becomes 7.
				float normRange = Mathf.Clamp(
					(range - minimumRange) / (this.range - minimumRange),
					0f, 1f);
				float falloffFactor =
					1f - damageFalloffCurve.Evaluate(normRange);				
				dmg = dmg * falloffFactor;
				mLogger.Fine("distance=" + range + ", normRange=" + normRange +
					", factor=" + falloffFactor + ", dmg=" + dmg);
				DoDamage(target, dmg);
				
				// Hit effects play only when both prefabs are set, even on a non-critical hit.
				if (hitEffect != null && hitEffectCritical != null)
				{
					if (_isCritical)
					{
						PlayWeaponFX(
							hitEffectCritical, position, lookRotation, true);
					} else
					{
						// face toward shot origin
						Quaternion facingVector =
							Quaternion.LookRotation(
								_tracerOrigin.position - position, Vector3.up);					
						PlayWeaponFX(
							hitEffect, position, lookRotation, true);
						PlayWeaponFX(
							hitEffect, position, facingVector, true);
					}
				} else
				{
					Debug.LogWarning("Could not find" +
						" hitEffectCritical or hitEffect.");
				}
			}
		} else
		{
			Debug.LogWarning("Could not find _tracerOrigin or tracerEffect.");
		}
	}
	
	protected Transform FindTracerOrigin(string bone)
	{
		// Bones are looked up on the LOD model currently shown, and null is returned when the
		// owner has no SimpleLOD.
		var lod = owner.transform.GetComponent<SimpleLOD>();
		if (lod != null)
			return lod.FindTransformOnCurrentLODModel(bone);
		return null;
	}
	
	/// <summary>
	/// The target is matched by its GameObject name. Any other name aims at Spine1, or at Head on a
	/// critical hit.
	/// </summary>
	private Transform GetShotDestination(Transform target)
	{
		// new: for attempting a threshold at getting a body part to die from
		string bone = "Spine1";
		if (target.gameObject.name=="brainzombie_unit") {
			// brainCore3 appears in three of the five slots, so it is chosen 60% of the time, and
			// Spine1 and Spine 20% each.
			string[] boneArray = {"brainCore3", "brainCore3", "brainCore3", "Spine1", "Spine"};
			int rand = UnityEngine.Random.Range(0, boneArray.Length);
			bone = boneArray[rand];
		} else if (target.gameObject.name=="eyeStalk"){
			bone = "joint5";
		}

		if (_isCritical)
		{
			bone = "Head";
			if (target.gameObject.name=="brainzombie_unit"){
				bone = "Eye";
			} else if (target.gameObject.name=="eyeStalk"){
				bone = "joint6";
			}
		}
		// Returns the first transform in the hierarchy with a matching name, and falls back to the
		// target's root.
		Transform[] transforms = target.GetComponentsInChildren<Transform>();
		foreach (Transform tran in transforms)
		{
			if (tran.name == bone)
				return tran;
		}
		Debug.LogWarning("No bone named " + bone + " found on target " +
			target.name + ", using root");
		return target;
	}
	
	private bool CheckForObstruction(Transform target, out RaycastHit hit)
	{
		Vector3 shotDir =
			target.position - _tracerOrigin.position;
		// The ray is exactly as long as the distance to the target, so only colliders on layerMask
		// between the origin and the target count.
		return Physics.Raycast(
			_tracerOrigin.position,
				shotDir.normalized,
				out hit,
				shotDir.magnitude, layerMask);
	}
}
