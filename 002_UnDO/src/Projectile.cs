/*
 * Spawns impact effects, an optional area effect and a sound at the projectile's own position when
 * it first hits something, then removes the projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour 
{    
    public GameObject collisionPrefab;
    public ParticleSystem collisionEffectPrefab;
    public AudioClip collisionSound;
	public BaseCharacter owner;
    /// <summary>
    /// Latches after the first collision, so later contacts during the destroy delay do nothing.
    /// </summary>
    bool mHasCollided = false;

    void OnCollisionEnter(Collision collision)
    {
        if (mHasCollided)
            return;
        mHasCollided = true;

        // The projectile's position is used as the impact point, not the contact point from the
        // Collision.
        Vector3 contact = transform.position;

        if (collisionEffectPrefab != null)
        {
            ParticleSystem collisionEffectInstance = Instantiate(collisionEffectPrefab,
                contact, Quaternion.identity) as ParticleSystem;
            collisionEffectInstance.Play();
        }

        if (collisionPrefab != null)
        {
            GameObject collisionInstance = Instantiate(collisionPrefab,
                contact, Quaternion.identity) as GameObject;
            // An area effect inherits the owner so its damage is credited to the shooter.
            if (collisionInstance.GetComponent<AreaAffect>() != null)
                collisionInstance.GetComponent<AreaAffect>().owner = owner;
        }

        if (collisionSound != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayAudioClip(
                collisionSound, transform.position, false);
        }

        // The 0.75 s delay keeps the object alive for a moment; only the first collision spawns
        // the effects.
        Destroy(gameObject, 0.75f);
    }
}
