/*
 * Turns damage on the object's BaseCharacter into feedback and destruction. Each health change
 * plays a damage animation, then either destroys the object, when health crosses
 * destroyAtHealthValue, or rattles it with particles, sound and RattleEvent. With the default
 * threshold of -1, destruction waits for the character's DecayEvent instead. Destruction plays a
 * sound, enables and destroys linked objects, spawns particles and raises DestructEvent, which
 * other components such as DoorController listen to.
 */
using System;
using UnityEngine;

// Dependencies: BaseCharacter.
[RequireComponent(typeof(BaseCharacter))]
public class Destructible : MonoBehaviour
{
    public GameObject[] destroyObjects;
    public GameObject[] enableObjects;
    public Transform damageParticleLocation;
    public Transform damageRattleParticles;
    public Transform destructionParticles;
    public SoundData damageRattleSoundData;
    public SoundData destructionSoundData;

    public GameObject soundAtPositionPrefab_Destructibles;

    /// <summary>
    /// A value of -1 means destroy on decay. Any other value means destroy when a health change
    /// goes from above it to at or below it.
    /// </summary>
    public int destroyAtHealthValue = -1;

    private PL.Prolog mLogger;

    public event Action<Destructible> DestructEvent;
    public event Action<Destructible> RattleEvent;
    
    void Start()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
     
        // Register for BaseCharacter's health event so we can know when to destruct or rattle.
        if (!damageParticleLocation)
        {
            // Without a link, particles and sounds are placed at this object's own position.
            damageParticleLocation = transform;
        }

        var baseChar = GetComponentInChildren<BaseCharacter>();
        if (baseChar != null)
        {
            baseChar.HealthChanged += new BaseCharacter.HealthChangedHandler(DoDamaged);

            // Sanity checking
            if (destroyAtHealthValue == -1)
            {
                baseChar.DecayEvent += new Action<BaseCharacter>(DoDestruction);
                // A negative decay time is raised to zero so the decay, and thus destruction,
                // still happens.
                if (baseChar.decayTime < 0) { baseChar.decayTime = 0f; }
            }
        }
    }

    /// <summary>
    /// Adapts DecayEvent's BaseCharacter argument to the public, parameterless DoDestruction.
    /// </summary>
    private void DoDestruction(BaseCharacter deadCharacter)
    {
        mLogger.Debug("DoDestruction");

        DoDestruction();
    }

    /// <summary>
    /// Public, so it can also be called directly. Destroy is deferred to the end of the frame, so
    /// DestructEvent still fires even if this object is listed in destroyObjects.
    /// </summary>
    public void DoDestruction()
    {
        if (destructionSoundData != null && SoundManager.Instance != null)
        {
            if (soundAtPositionPrefab_Destructibles != null)
            {                
                SoundManager.Instance.PlaySound(destructionSoundData, soundAtPositionPrefab_Destructibles, damageParticleLocation.position);
            }
            else
            {
                mLogger.Warn("Destructible: DoDestruction: No link for soundAtPositionPrefab_Destructibles - using default sound prefab!");
                // Without a prefab link the sound still plays, through SoundManager's default
                // prefab.
                SoundManager.Instance.PlaySound(destructionSoundData, damageParticleLocation.position);
            }
        }

        if (enableObjects.Length > 0)
        {
            foreach (GameObject o in enableObjects)
            {
                if (o) { o.SetActive(true); }
            }
        }
        if (destructionParticles != null)
        {
            Instantiate(destructionParticles, damageParticleLocation.position, Quaternion.identity);
        }

        if (destroyObjects.Length > 0)
        {
            foreach (GameObject o in destroyObjects)
            {
                if (o) { Destroy(o); }
            }
        }

        if (DestructEvent != null)
        {
            DestructEvent(this);
        }
    }

    private void DoDamaged(int oldHealth, int newHealth)
    {
        // Looks on this object first, then in children, matching the lookup used in Start.
        BaseCharacter baseChar = GetComponent<BaseCharacter>();
        if (baseChar == null)
        {
            baseChar = GetComponentInChildren<BaseCharacter>();
        }

        if (baseChar != null)
        {
            // Check for damage animations
            Animation anim = null;
            // Takes the first direct child that has an Animation, and falls back to this object's
            // own.
            foreach (Transform child in transform)
            {
                anim = child.GetComponent<Animation>();
                if (anim != null) {break;}
            }
            if (anim == null)
            {
                anim = GetComponent<Animation>();
            }

            if (anim != null)
            {
                if (anim.GetClip("damage_large") != null)
                {
                    // The loss is taken as a share of maximum health. With MaxHealth 200, going
                    // 100→70 gives 0.15 and plays damage_large, while 100→90 gives 0.05 and plays
                    // damage_small. A rise in health gives a negative share and picks
                    // damage_small.
                    if ((float)(oldHealth - newHealth) / (float)baseChar.MaxHealth > 0.1f)
                    {
                        anim.Play("damage_large");
                    }
                    else
                    {
                        anim.Play("damage_small");
                    }
                }
                else {anim.Play();}
            }

            // With a threshold of 20, going 25→15 destroys the object, but a later 15→10 does not,
            // because old health must be above the threshold. The return skips the rattle.
            if (destroyAtHealthValue != -1 && oldHealth > destroyAtHealthValue && newHealth <= destroyAtHealthValue)
            {
                DoDestruction(baseChar);
                return;
            }

            DoRattle();
        }

    }


    /// <summary>
    /// Plays the lighter, non-final damage feedback. Particles and sound are optional links, and
    /// RattleEvent always fires.
    /// </summary>
    private void DoRattle()
    {
        if (damageRattleParticles != null)
        {
            Instantiate(damageRattleParticles, damageParticleLocation.position, Quaternion.identity);
        }
        if (damageRattleSoundData != null && SoundManager.Instance != null)
        {
            if (soundAtPositionPrefab_Destructibles != null)
            {
                SoundManager.Instance.PlaySound(damageRattleSoundData, soundAtPositionPrefab_Destructibles, damageParticleLocation.position);
            }
            else
            {
                mLogger.Warn("Destructible: DoDestruction: No link for soundAtPositionPrefab_Destructibles - using default sound prefab!");
                SoundManager.Instance.PlaySound(damageRattleSoundData, damageParticleLocation.position);
            }   
        }

        if (RattleEvent != null)
        {
            RattleEvent(this);
        }
    }
}
