/*
 * Spawns a lingering damage zone: it plays an optional area effect and sound, can fire a one-off
 * blast, then damages characters in a sphere at a fixed polling rate until its duration runs out.
 * Start launches two coroutines that share the running flag. DecayCoroutinue clears the flag after
 * duration seconds, and PollCoroutinue, which ticks DoAreaAffect, then destroys the spawned effect
 * and this object. Hits reach BaseCharacter.DoDamage as WeaponHit objects with no weapon, credited
 * to owner. The owner is skipped unless damageOwner is set.
 */
using System;
using UnityEngine;
using System.Collections;

public class AreaAffect : MonoBehaviour
{
	/// <summary>
	/// Seconds the zone stays alive. A final tick can land after this elapses, because the poll
	/// loop checks running only after each wait and tick.
	/// </summary>
	public float duration = 10.0f;
	public float damageRadius = 3.0f;
	public int damagePerSecond = 5;
    /// <summary>
    /// Ticks per second. Each tick waits 1/pollFrequency seconds, so 4 gives 0.25 s between ticks.
    /// </summary>
    public int pollFrequency = 4;
    public int blastDamage = 20;
    public LayerMask layerMask;
    public ParticleSystem areaEffectPrefab;
    public AudioClip areaSound;
    public float force = 1000;
    public bool explodeOnStart;
    public ParticleSystem explosionEffectPrefab;
    public AudioClip explosionSound;
    public BaseCharacter owner;
    public bool damageOwner = false;
    public float stunSeconds = 0;

    ParticleSystem areaEffect;
    ParticleSystem explosionEffect;

    private bool running = true;
    /// <summary>
    /// Damage built up across ticks. Only its whole part is dealt and removed on each tick.
    /// </summary>
    private float mDamageDue = 0f;
    public event Action ExplosionHappened;

	void Start()
	{
        if (areaEffectPrefab != null)
        {
            // The effect is spawned as a separate object, not a child, so PollCoroutinue destroys
            // it explicitly at cleanup.
            areaEffect = Instantiate(areaEffectPrefab, transform.position, Quaternion.identity) as ParticleSystem;
            areaEffect.Play();
        }
            
        if (areaSound != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayAudioClip(areaSound, audio);
        }

        // The blast runs inside Start, before either coroutine begins, so it lands ahead of any
        // poison tick.
        if(explodeOnStart)
            Explode();

		StartCoroutine(DecayCoroutinue());
        StartCoroutine(PollCoroutinue());
	}

    IEnumerator PollCoroutinue()
    {
        float sleepTime = (1.0f / pollFrequency);
        while (running)
        {
            yield return new WaitForSeconds(sleepTime);
            DoAreaAffect(sleepTime);
        }

        //cleanup
        if (areaEffect != null)
        {
            Destroy(areaEffect.gameObject);
        }

        GameObject.Destroy(gameObject);
    }

	IEnumerator DecayCoroutinue()
	{
		yield return new WaitForSeconds(duration);
        running = false;
	}

	
	public void DoAreaAffect(float deltaTime)
	{
		Vector3 me = transform.position;
		// This accrues even when no target is in range, and after the loop it is trimmed to its
		// fraction either way.
		mDamageDue += damagePerSecond * deltaTime;

		// Only colliders on layerMask layers count as targets. The same mask, inverted, decides
		// what blocks line of sight.
		Collider[] targets = Physics.OverlapSphere(me, damageRadius, layerMask);
		//iterate over all targets in range
		if (targets != null && targets.Length > 0)
		{
			foreach (Collider target in targets)
			{
                BaseCharacter targetBase = target.GetComponent<BaseCharacter>();
                if (null == targetBase)
                    continue;

                if (!damageOwner && targetBase == owner)
                    continue;

                // A target with a blocking collider between the zone centre and its transform
                // takes no damage on this tick.
                if (CheckForObstruction(targetBase.transform))
                    continue;

                // Whole points per tick, the fraction carried to the next: 5 dps at 0.25 s gives
                // 1, 1, 1, 2. At 0.1 s every other tick gives 0, the warning fires, and the hit is
                // still sent.
                int damage = Mathf.FloorToInt(mDamageDue);
                if (damage < 1)
                {
                    Debug.LogWarning("AreaAffect: damage too low.  damagePerSecond/pollFrequency must be >= 1 ");
                }


                UnDO.WeaponHit hit = new UnDO.WeaponHit(damage, null, targetBase, owner);
                hit.StunSeconds = stunSeconds;
                hit.stunType = UnDO.WeaponHit.StunType.Poision;
                targetBase.DoDamage(hit);
			}
		}
		// Every target in a tick gets the same whole amount, and the leftover fraction carries
		// into the next tick.
		mDamageDue -= Mathf.FloorToInt(mDamageDue);
	}

    /// <summary>
    /// Deals blastDamage once, as a crippling hit, to every non-skipped character in damageRadius,
    /// with no line-of-sight check. Characters dead after the hit are pushed outward: through every
    /// Rigidbody under the ragdoll's Hips when a RagdollControl exists, otherwise through the
    /// character's own rigidbody. The effect and sound play afterwards, and ExplosionHappened is
    /// raised last.
    /// </summary>
    public void Explode()
    {
        Vector3 me = transform.position;

        Collider[] targets = Physics.OverlapSphere(me, damageRadius, layerMask);
        //iterate over all targets in range
        if (targets != null && targets.Length > 0)
        {
            foreach (Collider target in targets)
            {
                BaseCharacter targetBase = target.GetComponent<BaseCharacter>();
                if (null == targetBase)
                    continue;

                if (!damageOwner && targetBase == owner)
                    continue;

                UnDO.WeaponHit hit = new UnDO.WeaponHit(blastDamage, null, targetBase, owner);
                hit.IsCrippling = true;
                hit.StunSeconds = stunSeconds;
                hit.stunType = UnDO.WeaponHit.StunType.Poision;
                targetBase.DoDamage(hit);

                if (!targetBase.IsAlive)
                {
                    RagdollControl ragdollControl = targetBase.GetComponent<RagdollControl>();
                    if (ragdollControl != null)
                    {
                        Rigidbody[] rigidbodies = ragdollControl.Hips.GetComponentsInChildren<Rigidbody>();
                        for (int i = 0; i < rigidbodies.Length; i++)
                        {
                            // AddExplosionForce falls off with distance from the blast centre and
                            // reaches nothing beyond damageRadius.
                            rigidbodies[i].AddExplosionForce(force, me, damageRadius);
                        }
                    }
                    else
                    {
                        Rigidbody rigidbody = targetBase.rigidbody;
                        if (null != rigidbody)
                        {
                            rigidbody.AddExplosionForce(force, me, damageRadius);
                        }
                    }
                }
            }
        }

        //effect
        if (explosionEffectPrefab != null)
        {
            explosionEffect = Instantiate(explosionEffectPrefab, me, Quaternion.identity) as ParticleSystem;
            explosionEffect.Play();
        }

        if (explosionSound != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayAudioClip(explosionSound, transform.position, false);
        }


        if (ExplosionHappened != null)
        {
            ExplosionHappened();
        } 

    }

    bool CheckForObstruction(Transform target)
    {
        // Vector from the zone centre to the target. Its length bounds the ray, so nothing past
        // the target counts as cover.
        Vector3 distance = target.position - transform.position;

        // Casts against every layer not in layerMask, so targets on the mask never shield each
        // other. Any hit means the target is obstructed.
        return Physics.Raycast(transform.position, distance.normalized, distance.magnitude, ~layerMask.value);
    }
	
}
