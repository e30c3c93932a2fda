/*
 * Tracks health for a unit and controls how it takes damage, dies and decays. The unit registers
 * with PlayerManager in Start and is removed again in Kill. DoDamage lowers health, raises events,
 * can pay flesh to the attacker and calls Kill at zero. Kill reports the death, hands out rewards
 * and spawns effects, then either starts the Decay coroutine or leaves a Meatsack body in place
 * when the unit cap is reached. The class also manages the selection and target-marker particle
 * effects and a HUD that follows the unit, whose visibility is linked to OptionsManager settings.
 */
using System;
using System.Collections;
using UnityEngine;

using PL;

[SelectionBase]
public class BaseCharacter : MonoBehaviour
{
    /// <summary>
    /// Limit on controlled zombies plus meatsacks. Once it is exceeded, a dying Meatsack does not
    /// decay.
    /// </summary>
    public const int MAX_CONTROLLED_UNITS = 48;
    public PL.Prolog mLogger;

	public AttackPoints attackPoints;
	
	public bool destroyOnDecay = true;

    public int Health = 100;
    public int MaxHealth = 100;

    /*
     * How long it takes a dead entity to decay.
     */
    public float decayTime = 0f;
    /*
     * The variance on the decay time.
     */
    public float decayTimeVariance = 0f;

    /// <summary>
    /// Given to the killer in Kill without healing it. This is separate from the per-hit award.
    /// </summary>
    public int fleshRewardOnDestroy = 0;
    public bool awardFleshPerHit = false;

    public bool onlyVulnerableToTankZombie = false;
    public bool isInvulernerable = false;

    public GameObject shadowPlane;  //Shows when a unit is selected
    private bool mIsSelected;

    [HideInInspector]
    public bool isSpawning = false;

    private CombatBehavior mCombatBehavior;
    private CombatAgent mCombatAgent;
    private UnitProfile mUnitProfile;

    public ParticleSystem targetedParticleSystemPrefab;
    public ParticleSystem movementParticleSystemPrefab;
    private Pooled<ParticleSystem> selectionParticleSystem;
    private ParticleSystem targetedParticleSystemClone;
    private BaseCharacter previousTargetedAgent;

    public GameObject deathEffect;

    public GameObject followHudPrefab;
    private UnitFollowHUD mFollowHud;

    public delegate void HealthChangedHandler(int oldHealth, int newHealth);
    public event HealthChangedHandler HealthChanged;

    public event Action<BaseCharacter, UnDO.WeaponHit> DamageEvent;
    public event Action<BaseCharacter, UnDO.WeaponHit> DeathEvent;
    public event Action<BaseCharacter> DecayEvent;
    public event Action<BaseCharacter, bool> SelectEvent;
    public event Action<BaseCharacter> TargetedEvent;

    void Awake()
    {
        mCombatBehavior = GetComponent<CombatBehavior>();
        mCombatAgent = GetComponent<CombatAgent>();
        mUnitProfile = GetComponent<UnitProfile>();

        mLogger = PL.Prolog.AttachLogger(gameObject);
    }

    void Start()
    {
        PlayerManager.Instance.AddUnit(this);

        this.StartCoroutine(AddFollowHUD());
    }

    public void DoDamage(UnDO.WeaponHit hit)
    {
        // Dead or invulnerable units ignore hits entirely, so no events fire and no flesh is paid.
        if(!IsAlive)
        {
            return;
        }
        if (isInvulernerable)
        {
            return; // invuln
        }

        int oldHealth = Health;
        Health -= hit.Damage;

        // Flesh equals the damage that health actually absorbed. With Health 30 and Damage 50,
        // Health becomes -20 and the flesh is 50 + (-20) = 30; health is then clamped to 0.
        int fleshToAward = hit.Damage;

        if (Health < 0)
        {
            fleshToAward += Health;
            Health = 0;
        }

        // The order is: DamageEvent, then HealthChanged, then the flesh payment, then Kill.
        // Listeners therefore see the hit before the death.
        if (DamageEvent != null)
        {
            DamageEvent(this, hit);
        }

        if (HealthChanged != null)
        {
            HealthChanged(oldHealth, Health);
        }

        if (awardFleshPerHit && (hit.Attacker != null))
        {
            // true makes the attacker heal by the same amount, up to its MaxHealth.
            hit.Attacker.AwardFlesh(fleshToAward, true);
        }

        if (Health <= 0)
        {
            Kill(hit);
        }
    }

    public bool IsAlive
    {
        // Kill sets Health to 0, so a killed unit always reports false here.
        get { return Health > 0; }
    }

    public CombatBehavior CombatBehavior
    {
        get { return mCombatBehavior; }
    }

    public CombatAgent CombatAgent
    {
        get { return mCombatAgent; }
    }

    public UnitProfile UnitProfile
    {
        get { return mUnitProfile; }
    }

    /// <summary>
    /// Calls the parameterless overload that forces an immediate kill. Destroy(gameObject)
    /// elsewhere in the class still resolves to UnityEngine.Object.Destroy, because it is called
    /// with an argument.
    /// </summary>
    public void Destroy()
    {
        UnDO.WeaponHit hit = new UnDO.WeaponHit();
        hit.DestroyImmediate = true;
        this.Kill(hit);
    }

    public void AwardFlesh(int fleshAmount, bool addFleshToHealth)
    {
        ((RtsPlayerManager)PlayerManager.Instance).addFlesh(fleshAmount);

        // Healing only applies when asked for and below the cap. Example: Health 90, Max 100,
        // flesh 30 gives 120, which is capped to 100. HealthChanged reports 90 to 100.
        if (addFleshToHealth && (Health < MaxHealth))
        {
            int oldHealth = Health;
            int newHealth = Health + fleshAmount;
            if (newHealth > MaxHealth)
            {
                newHealth = MaxHealth;
            }
            Health = newHealth;

            if (HealthChanged != null)
            {
                HealthChanged(oldHealth, newHealth);
            }
        }
    }

    public void Kill(UnDO.WeaponHit killingBlow)
    {
        Health = 0;

        // Stops any earlier Decay and a pending AddFollowHUD. If the unit dies before the HUD's
        // visibility is set up, that setup never runs.
        StopAllCoroutines();

        if (DeathEvent != null)
        {
            DeathEvent(this, killingBlow);
        }

        ReportDeathStats(killingBlow);

        PlayerManager.Instance.RemoveUnit(this);
        PlayerManager.Instance.EntityKilled(this, killingBlow);

        if (killingBlow.DestroyImmediate)
        {
            // A zero decay time makes Decay skip its wait, so the decay event and destruction
            // happen right away.
            decayTime = 0.0F;
        }

        if ((fleshRewardOnDestroy != 0) && (killingBlow.Attacker != null))
        {
            killingBlow.Attacker.AwardFlesh(fleshRewardOnDestroy, false);
        }

        if (deathEffect != null)
        {
            GameObject dead = Instantiate(deathEffect, transform.position, Quaternion.identity) as GameObject;
            if (dead == null)
            {
                mLogger.Warn("Failed to create death FX");
            }
        }
        else
        {
            mLogger.Finer("BaseCharacter:Kill: no death FX for this BaseCharacter");
        }

        // Setup decay processing
        if (decayTime >= 0)
        {
            // Checked only for objects with a Meatsack. When the player's zombies plus meatsacks
            // exceed 48, resurrection is cancelled and no decay starts, so the body stays in the
            // scene.
            if ((GetComponent<Meatsack>() != null)
                && (((RtsPlayerManager)(PlayerManager.Instance)).GetControlledZombies().Count
                    + PlayerManager.Instance.Meatsacks.Count
                    > MAX_CONTROLLED_UNITS))
            {
                mLogger.Fine("Max controlled units reached.  Entity will not decay/resurrect.  Leaveing for cannibalizing");
                GetComponent<Meatsack>().CancelResurrection();
            }
            else
            {
                mLogger.Fine("entity will decay in "+decayTime+" seconds");
                StartCoroutine(Decay());
            }
        }
    }

    private IEnumerator Decay()
    {
        // Wait for decay
        if (decayTime > 0f)
        {
            // The float Range includes both ends. With decayTime 5 and variance 2 the wait is 3 to
            // 7 seconds. With decayTime 1 and variance 3 it can drop to -2, which is clamped to 0.
            float delay = decayTime + UnityEngine.Random.Range(-decayTimeVariance, decayTimeVariance);

            if (delay < 0f)
                delay = 0f;

            yield return new WaitForSeconds(delay);
        }

        if (DecayEvent != null)
        {
            DecayEvent(this);
        }

        // With destroyOnDecay off, DecayEvent still fires but the object remains.
        if (destroyOnDecay)
        {
            Destroy(gameObject);
        }
    }

    public void SetSelectionEffect(Pooled<ParticleSystem> effect)
    {
        // Stores a pooled effect. SetSelected only plays an effect that was stored here first.
        this.selectionParticleSystem = effect;
    }

    public void RemoveSelectionEffect()
    {
        //Remove the selection effect
        if (selectionParticleSystem != null && selectionParticleSystem.Value() != null)
        {
            // The effect is stopped, cleared and detached from this unit before it goes back to
            // the pool. The reference is then cleared, so a second call skips this block.
            selectionParticleSystem.Value().Stop(true);
            selectionParticleSystem.Value().Clear(true);
            selectionParticleSystem.Value().transform.parent = null;
            selectionParticleSystem.Release();
            selectionParticleSystem = null;
        }

        //Make the shadow plane always enabled, so units can cast projective shadows
        if(shadowPlane != null)
        {
            shadowPlane.SetActive(true);
        }
    }

    public void SetSelected( bool isEnabled )
    {
        // Deselecting releases the pooled effect, so selecting again shows nothing until a new one
        // is set. The flag and SelectEvent update either way.
        if (selectionParticleSystem != null && selectionParticleSystem.Value() != null)
        {
            if (isEnabled)
            {
                selectionParticleSystem.Value().Play(true);
                //Make the shadow plane always enabled, so units can cast projective shadows
                if(shadowPlane != null)
                {
                    shadowPlane.SetActive(true);
                }
            }
            else
            {
                RemoveSelectionEffect();
            }
        }
        mIsSelected = isEnabled;

        // Signal the select event
        if (SelectEvent != null)
        {
            SelectEvent(this, isEnabled);
        }
    }

    public bool IsSelected()
    {
        return mIsSelected;
    }
    
    public void RemoveTargeted(){
        if( targetedParticleSystemClone != null ){
            Destroy(targetedParticleSystemClone.gameObject);
            targetedParticleSystemClone = null;
        }
    }

    public void SetTargeted(Vector3 location){
        // Removes the old marker first, so at most one marker exists per unit.
        RemoveTargeted();
        // Lifts the marker 0.01 units above the given point. Parenting it to this transform makes
        // it move with the unit.
        location = new Vector3(location.x, location.y + 0.01f, location.z);
        targetedParticleSystemClone = Instantiate(targetedParticleSystemPrefab, location, Quaternion.identity) as ParticleSystem;
        targetedParticleSystemClone.transform.parent = transform;
        
        if (TargetedEvent != null)
        {
            TargetedEvent(this);
        }
    }
    
    public BaseCharacter GetPreviousTargetedAgent(){
        return this.previousTargetedAgent;
    }
    
    public void SetPreviousTargetedAgent(BaseCharacter previousTargeted){
        this.previousTargetedAgent = previousTargeted;
    }
    
    /// <summary>
    /// Acts on the stored agent's marker, not on this unit's.
    /// </summary>
    public void DeletePreviousTargetedParticleSystem(){
        if(previousTargetedAgent != null){
            previousTargetedAgent.RemoveTargeted();
        }
    }
    
    private void ReportDeathStats(UnDO.WeaponHit killingBlow)
    {
        // Only kills made by a TankZombie attacker count, and only while a StatsManager exists.
        if ((killingBlow.Attacker != null)
            && (killingBlow.Attacker.GetComponent<UnitProfile>() != null)
            && (killingBlow.Attacker.GetComponent<UnitProfile>().type == UnitProfile.UnitType.TankZombie)
            && (StatsManager.Instance != null))
        {
            StatsManager.Instance.IncrementStat("tankKills", 1);
        }
    }

    private IEnumerator AddFollowHUD()
    {
        if (followHudPrefab != null)
        {
            int layer = followHudPrefab.layer;

            // The HUD is placed under the UI camera that renders the prefab's layer. If that
            // camera's object has a UIAnchor, the HUD goes under the anchor's object instead.
            // Without a camera no HUD is created, and the later EnableFollowHUD calls do nothing.
            UICamera cam = UICamera.FindCameraForLayer(layer);

            if (cam != null)
            {
                GameObject go = cam.gameObject;

                UIAnchor anchor = go.GetComponent<UIAnchor>();

                if (anchor != null)
                {
                    go = anchor.gameObject;
                }

                GameObject child = Instantiate(followHudPrefab) as GameObject;
                Transform t = child.transform;

                t.parent = go.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;

                mFollowHud = child.GetComponent<UnitFollowHUD>();

                if (mFollowHud != null)
                {
                    mFollowHud.target = transform;
                    mFollowHud.unit = this;
                }
            }

            // Visibility is applied only after the next fixed update has passed.
            yield return new WaitForFixedUpdate();

            if (mUnitProfile != null)
            {
                // Humans follow the enemy option and are shown by default. Units with other
                // profiles follow the friendly option, and objects without a profile follow the
                // inanimate option; both are hidden by default. Subscribing to the option's event
                // keeps the HUD matched to later setting changes.
                if (mUnitProfile.type == UnitProfile.UnitType.Human)
                {
                    if (OptionsManager.Instance != null)
                    {
                        EnableFollowHUD(OptionsManager.Instance.FollowHudEnemies);

                        OptionsManager.Instance.FollowHudEnemiesEvent += EnableFollowHUD;
                    }
                    else
                    {
                        EnableFollowHUD(true);
                    }
                }
                else
                {
                    if (OptionsManager.Instance != null)
                    {
                        EnableFollowHUD(OptionsManager.Instance.FollowHudFriendlies);

                        OptionsManager.Instance.FollowHudFriendliesEvent += EnableFollowHUD;
                    }
                    else
                    {
                        EnableFollowHUD(false);
                    }
                }
            }
            else
            {
                if (OptionsManager.Instance != null)
                {
                    EnableFollowHUD(OptionsManager.Instance.FollowHudInanimate);

                    OptionsManager.Instance.FollowHudInanimateEvent += EnableFollowHUD;
                }
                else
                {
                    EnableFollowHUD(false);
                }
            }
        }
    }

    public void EnableFollowHUD(bool isEnabled)
    {
        if (mFollowHud != null)
        {
            mFollowHud.SetEnabled(isEnabled);
        }
    }
}
