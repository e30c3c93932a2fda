/*
 * Damages and pushes everything in a sphere around the object, either after a countdown or as soon
 * as it is enabled. Start runs the countdown coroutine that calls Explode, and OnEnable calls
 * Explode directly when detonateOnEnable is set. Explode wakes ragdoll monitors and pushes their
 * bodies. It then damages each BaseCharacter, skipping the owner unless damageOwner is set, and
 * throws the ones it kills. Finally it spawns the effect, plays the sound, optionally destroys the
 * object, and raises ExplosionHappened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnDO;

public class Explosive : MonoBehaviour
{
    public float blastRadius = 3.0f;
    public int damage = 100;
    public float force = 1000.0f;

    public float countdown = 0.0f;

    public float stunSeconds;

    public LayerMask layerMask;
    public ParticleSystem explosionEffectPrefab;

    public AudioClip explosionSound;

    public bool destroyOnDetonate = true;
    public bool zombifyExplodedHumans = true;

    public BaseCharacter owner;

    public bool detonateOnEnable = false;
    public bool damageOwner = false;

    private ParticleSystem explosionEffect;

    /// <summary>
    /// Raised last in Explode. Because Unity defers Destroy to the end of the frame, the object
    /// still exists while subscribers run.
    /// </summary>
    public event System.Action ExplosionHappened;

    private void Start()
    {
        // -1 turns the timer off, and so does detonateOnEnable, which has already exploded. The
        // default of 0 still waits one frame through WaitForSeconds(0).
        if (countdown != -1.0f && !detonateOnEnable)
            StartCoroutine(StartCountdown());
    }

    private void OnEnable()
    {
        if (detonateOnEnable)
            Explode();
    }

    private IEnumerator StartCountdown()
    {
        yield return new WaitForSeconds(countdown);

        Explode();
    }

    public void Explode()
    {
        Vector3 position = transform.position;
        // Only colliders on layerMask layers within blastRadius count, and an object with several
        // colliders is processed once per collider.
        Collider[] colliders = Physics.OverlapSphere(position, blastRadius, layerMask);
        if (colliders != null && colliders.Length > 0)
        {
            foreach (var collider in colliders)
            {
                RagdollMonitor rdm = collider.GetComponent<RagdollMonitor>();
                // Ragdoll parts take no damage, only force; Reactivate runs before the force is
                // applied.
                if (rdm)
                {   // we're a ragdoll monitor
                    rdm.Reactivate();       // wake up the dead guys
                    if (rdm.rigidBodies != null)
                    {
                        for (int i = 0; i < rdm.rigidBodies.Length; i++)
                        {
                            rdm.rigidBodies[i].AddExplosionForce(force, position, blastRadius);
                        }
                    }
                }
                else
                {
                    BaseCharacter target = collider.GetComponent<BaseCharacter>();
                    if (null == target)
                        continue;

                    if (!damageOwner && target == owner)
                        continue;

                    WeaponHit dmg = new WeaponHit(damage, null, target, owner);
                    dmg.IsCrippling = true;
                    dmg.CancelResurrectionIfDestroyed = !zombifyExplodedHumans;     // only cancel resurrection if we're not making zombies
                    dmg.StunSeconds = stunSeconds;
                    target.DoDamage(dmg);
                    // Only a target killed by this hit gets thrown. Survivors are damaged and
                    // stunned for stunSeconds but not pushed.
                    if (!target.IsAlive)
                    {
                        RagdollControl rdc = target.GetComponent<RagdollControl>();
                        if (rdc != null)
                        {
                            // The bodies of a dead ragdoll sit under Hips, so each one is pushed,
                            // with the force falling off toward blastRadius.
                            Rigidbody[] rigidBodies = rdc.Hips.GetComponentsInChildren<Rigidbody>();
                            for (int i = 0; i < rigidBodies.Length; i++)
                            {
                                rigidBodies[i].AddExplosionForce(force, position, blastRadius);
                            }
                        }
                        else
                        {
                            Rigidbody rb = target.rigidbody;
                            if (null != rb)
                            {
                                rb.AddExplosionForce(force, position, blastRadius);
                            }
                        }
                    }
                }
            }
        }

        // explosionEffectPrefab must be set, because Play is called on the instance without a
        // check.
        explosionEffect = UnityEngine.Object.Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity) as ParticleSystem;
        explosionEffect.Play();

        if (explosionSound != null && SoundManager.Instance != null) {
            SoundManager.Instance.PlayAudioClip(explosionSound, transform.position, false);
        }

        if (destroyOnDetonate)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        if (ExplosionHappened != null)
            ExplosionHappened();
    }
}
