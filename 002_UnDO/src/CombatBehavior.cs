/*
 * Holds the NPC's combat state (current enemy, equipped weapon and attack point) and exposes tasks
 * that a Behave tree ticks. TickAction checks range with IsEnemyInCombatRange and asks the weapon
 * to BeginAttack. On success it applies damage through DoAttack unless that call is left to an
 * animation event, and TickReload steps the weapon's reload. mEnemy is assigned only in SetEnemy,
 * and EndAttack clears it through SetEnemy(null), so weapon attacks, the attack point and
 * navigation settings are reset together. Range checks use flat ground distance, weapon range and
 * the enemy's nav radius or collider size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Behave.Runtime;
using UnDO;

/// <summary>
/// Raised by DoAttack after damage, carrying the target that was hit even when that hit killed it
/// and the enemy was already cleared.
/// </summary>
public delegate void OnAttackEventHandler(BaseCharacter target);

//! \brief This is the brain for the npc 
//!
//! Handles swapping weapons, targeting, initiating weapon attacks, and giving
//! other components a interface for ending attacks
public class CombatBehavior : MonoBehaviour
{
    private PL.Prolog mLogger;

    public event OnAttackEventHandler AttackHappened;
    /// <summary>
    /// Raised only when SetEnemy switches to a different non-null enemy, while EndAttackHappened is
    /// raised on every EndAttack call.
    /// </summary>
    public event System.Action SetEnemyHappened;
    public event System.Action EndAttackHappened;

    /// <summary>
    /// When true, TickAction starts the weapon attack but leaves the damage to a separate DoAttack
    /// call.
    /// </summary>
    public bool animAttackOnly = false;
    /// <summary>
    /// Ordered list: Awake equips element 0, and GetWeapon returns the first entry of the requested
    /// type.
    /// </summary>
    public List<BaseWeapon> weapons;
    public List<SpecialAbility> specialAbilities;
    public bool isInChaos = false;

    private BaseWeapon mCurrentWeapon;
    private BaseCharacter mEnemy;
    /// <summary>
    /// Reset to 0 whenever SetEnemy changes the enemy, and otherwise written only through
    /// EnemyHate.
    /// </summary>
    private int mEnemyHate;
    private AttackPoint mAttackPoint;
    
    private CombatAgent mAgent;

    /// <summary>
    /// Starts as NotReady and is overwritten only by TickAction, each time it calls BeginAttack.
    /// </summary>
    private BaseWeapon.BeginAttackResult mLastAttackResult = BaseWeapon.BeginAttackResult.NotReady;

    public BaseWeapon.BeginAttackResult LastAttackResult
    {
        get
        {
            return mLastAttackResult;
        }
    }

    public int EnemyHate
    {
        get
        {
            return mEnemyHate;
        }

        set
        {
            mEnemyHate = value;
        }
    }

    /// <summary>
    /// Ends the old weapon's attack and hides its GameObject before showing the new one. Passing
    /// the current weapon again leaves it active, and passing null unequips without equipping
    /// anything.
    /// </summary>
    public void SetWeapon(BaseWeapon newWeapon)
    {
        if (null != mCurrentWeapon && newWeapon != mCurrentWeapon)
        {
            mCurrentWeapon.EndAttack();
            mCurrentWeapon.gameObject.SetActive(false);
        }

        if (null != newWeapon)
        {
            newWeapon.gameObject.SetActive(true);
        }

        mCurrentWeapon = newWeapon;
    }

    /// <summary>
    /// Equips the first listed weapon matching TWeapon and reports whether one was found, keeping
    /// the current weapon when none matches.
    /// </summary>
    public bool SetWeapon<TWeapon>() where TWeapon : BaseWeapon
    {
        BaseWeapon weapon = GetWeapon<TWeapon>();
        if (weapon != null)
        {
            SetWeapon(weapon);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the first matching weapon from the list and returns it. If it was equipped, its
    /// attack is ended and the slot is left empty, so TickAction fails with "No weapon!" until
    /// SetWeapon is called again.
    /// </summary>
    public TWeapon TakeWeapon<TWeapon>() where TWeapon : BaseWeapon
    {
        TWeapon weapon = GetWeapon<TWeapon>();
        if (weapon != null)
        {
            if (mCurrentWeapon == weapon)
            {
                mCurrentWeapon.EndAttack();
                mCurrentWeapon = null;
            }

            weapons.Remove(weapon);
        }
        return weapon;
    }

    /// <summary>
    /// The 'as' cast lets an entry whose type derives from TWeapon also match, and list order
    /// decides which one is returned.
    /// </summary>
    public TWeapon GetWeapon<TWeapon>() where TWeapon : BaseWeapon
    {
        TWeapon weapon = null;
        foreach (BaseWeapon next in weapons)
        {
            weapon = next as TWeapon;
            if (weapon != null)
            {
                return weapon;
            }
        }
        return null;
    }

    public AttackPoint GetAttackPoint()
    {
        return mAttackPoint;
    }

    /// <summary>
    /// Calls AttackerLeft on the old point before AttackerArrived on the new one, so each point
    /// hears of departure and arrival in pairs. SetEnemy passes null here on every call.
    /// </summary>
    public void SetAttackPoint(AttackPoint point)
    {
        if (mAttackPoint != null)
        {
            mAttackPoint.AttackerLeft();
        }

        mAttackPoint = point;

        if (mAttackPoint != null)
        {
            mAttackPoint.AttackerArrived();
        }
    }

	public BaseWeapon GetActiveWeapon(){
		return mCurrentWeapon;
	}

    public SpecialAbility GetSpecialAbility()
    {
        if (specialAbilities != null && specialAbilities.Count > 0)
        {
            return specialAbilities[0];
        }
        return null;
    }

    /// <summary>
    /// Goes through the agent's Commandable.PowerAttack rather than the ability itself, so that
    /// method's checks (commandable, not spawning, stunned or merging, ability ready) decide
    /// whether the first ability fires.
    /// </summary>
    public void UseSpecialAbility()
    {
        if (specialAbilities == null || specialAbilities.Count == 0)
        {
            Debug.LogWarning(gameObject + " has no special ability to use!");
            return;
        }

        if (null == mAgent.Commandable)
        {
            Debug.LogWarning(gameObject + " is not commandable, couldn't use power special ability");
            return;
        }

        mAgent.Commandable.PowerAttack();
    }

    /// <summary>
    /// Caches CombatAgent and the logger, then equips the first weapon; the other listed weapons'
    /// active state is not changed here.
    /// </summary>
    void Awake()
    {
        mAgent = GetComponent<CombatAgent>();

        mLogger = PL.Prolog.AttachLogger(gameObject);

        if (weapons.Count > 0)
        {
            SetWeapon(weapons[0]);
        }
    }
    

    // Is this combat enabled?
    public bool IsReady()
    {
        // Side effect: a dead enemy is dropped through EndAttack first, so false is returned once
        // the enemy has died.
        if (null != mEnemy && !mEnemy.IsAlive)
        {
            EndAttack();
        }

        return null != mEnemy;
    }

    /// <summary>
    /// Compares positions on the XZ plane only. For example, a=(3,5,4) and b=(0,1,0) give (3,0,4),
    /// length 5, so height never affects range.
    /// </summary>
    public Vector3 GetGroundDifference(Vector3 a, Vector3 b)
    {
        a = new Vector3(a.x, 0, a.z);
        b = new Vector3(b.x, 0, b.z);
        return a - b;
    }
    

    /// <summary>
    /// Applies one hit to the current enemy. It only logs when the agent is not in combat, and ends
    /// the attack when there is no enemy, no weapon or a dead enemy.
    /// </summary>
    public void DoAttack()
    {
        if (!mAgent.IsInCombat())
        {
            mLogger.Info("DoAttack: Not in combat. Ignoring.");
            return;
        }

        if (mEnemy != null && mCurrentWeapon != null && mEnemy.IsAlive)
        {
            // The target is saved because EndAttack below clears mEnemy before the event is
            // raised.
            BaseCharacter lastTarget = mEnemy;
            mCurrentWeapon.DoDamage(mEnemy);
            // The '!mEnemy' test also catches an enemy whose Unity object was destroyed by the
            // hit.
            if (!mEnemy || !mEnemy.IsAlive) 
            {
                EndAttack();
            }

            if (AttackHappened != null)
            {
                AttackHappened(lastTarget);
            }
        }
        else
        {
            EndAttack();
        }
    }

    // DoSpecialAbility
    public void DoSpecialAbility()
    {
        // Calls the first ability directly, without the Commandable checks that UseSpecialAbility
        // goes through.
        SpecialAbility specialAbility = GetSpecialAbility();
        if (null == specialAbility)
        {
            Debug.LogError(gameObject + " DoSpecialAbility: Could not get ability");
            return;
        }

        specialAbility.DoAbility();
    }

    /// <summary>
    /// Clearing through SetEnemy also releases the attack point and ends the weapon's attack.
    /// EndAttackHappened is raised even when no enemy was set.
    /// </summary>
    public void EndAttack()
    {
        SetEnemy(null);

        if (EndAttackHappened != null)
        {
            EndAttackHappened();
        }
    }

    // The size to use for range checking, consider the weapon range and enemy size
    public float GetRangeToEnemy()
    {
        // Example: weapon range 2 and an enemy NavMeshAgent radius 0.5 give 2.5. With no weapon
        // only the extents count, and with no enemy the result is infinity.
        float range = 0.0f;

        if (mCurrentWeapon != null)
        {
            range = mCurrentWeapon.range;
        }

        return range + GetEnemyExtents();
    }

    /// <summary>
    /// Approximates the enemy's radius: the NavMeshAgent radius if present, else the
    /// NavMeshObstacle radius plus 0.25, else the X half-size of the collider bounds. With no enemy
    /// it returns +infinity.
    /// </summary>
    private float GetEnemyExtents()
    {
        Transform enemyTransform = GetEnemyTransform();
        if (enemyTransform == null)
        {
            return float.PositiveInfinity;
        }

        UnityEngine.NavMeshAgent navAgent = enemyTransform.GetComponent<UnityEngine.NavMeshAgent>();
        if (navAgent != null)
        {
            return navAgent.radius;
        }
        else
        {
            UnityEngine.NavMeshObstacle obstacle = enemyTransform.GetComponent<UnityEngine.NavMeshObstacle>();
            if (obstacle != null)
            {
                return obstacle.radius + 0.25f; // +0.25 for good measure
            }
        }
        
        return enemyTransform.collider.bounds.extents.x;
    }

    /// <summary>
    /// Subtracts the enemy's extents from the weapon's minimum range and clamps at 0. minimumRange
    /// 1 with radius 0.5 gives 0.5, and radius 2 gives 0; with no enemy, infinity makes it 0.
    /// </summary>
    public float GetMinRangeToEnemy()
    {
        float range = 0.0f;

        if (mCurrentWeapon != null)
        {
            range = mCurrentWeapon.minimumRange;
        }

        return Mathf.Max(range - GetEnemyExtents(), 0);
    }


    public bool IsReloadRequired()
    {
        if (null == mCurrentWeapon)
        {
            return false;
        }

        return mCurrentWeapon.IsReloadRequired();
    }
	
	/// <summary>
	/// Behave task: Failure with no weapon or zero ammo, and immediate Success when clipSize is -1.
	/// While a reload is in progress, Reload is called each tick to advance it, returning Running
	/// until it finishes.
	/// </summary>
	public BehaveResult TickReload(Behave.Runtime.Tree sender){
        if (null == mCurrentWeapon)
        {
            return BehaveResult.Failure;
        }

        if (mCurrentWeapon.ammo == 0)
        {
            return BehaveResult.Failure;
        }

        if (mCurrentWeapon.clipSize == -1)
        {
            return BehaveResult.Success;
        }

        if (mCurrentWeapon.IsReloading())
        {
            mCurrentWeapon.Reload();

            if (mCurrentWeapon.IsReloading())
            {
                return BehaveResult.Running;
            }
            else
            {
                return BehaveResult.Success;
            }
        }
        
        // An empty clip always starts a reload, and with no enemy a partly used clip is topped up
        // too, e.g. 3 of 8 left while idle. If Reload returns false in either branch, the task
        // fails.
        if (0 == mCurrentWeapon.ClipRemaining)
        {
            if (mCurrentWeapon.Reload())
            {
                return BehaveResult.Running;
            }
        }
        else if (null == mEnemy && mCurrentWeapon.ClipRemaining < mCurrentWeapon.clipSize)
        {
			if (mCurrentWeapon.Reload())
            {
				return BehaveResult.Running;
			}
        }
        else
        {
            // has clip, supports reload, has enemy, don't need to reload
            return BehaveResult.Success;
        }

        // fail: ran out of ammo
        return BehaveResult.Failure;
	}
		
    /// <summary>
    /// When the attack point has a proxy character, its transform is returned instead, so range
    /// checks and BeginAttack aim at the proxy.
    /// </summary>
    public Transform GetEnemyTransform()
    {
        BaseCharacter enemy = GetEnemy();
        if (enemy == null)
        {
            return null;
        }

        if (mAttackPoint != null && mAttackPoint.attackProxy != null)
        {
            enemy = mAttackPoint.attackProxy;
        }

        return enemy.transform;
    }

    // If the enemy is moving, should we stop and attack?
    public bool IsEnemyInCombatRange()
    {
        // Accepts a flat distance between min and max range, with 0.25 slack on max. Max 2.5
        // becomes 2.75, so with min 0.5 the squared distance must lie within [0.25, 7.5625].
        Transform enemyTransform = GetEnemyTransform();
        if (enemyTransform == null)
        {
            return false;
        }

        Vector3 enemyDelta = GetGroundDifference(enemyTransform.position, transform.position);

        float maxRange = GetRangeToEnemy() + 0.25f; // threshold for close enough to enemy for checking start attack
        float minRange = GetMinRangeToEnemy();
        float distSqr = enemyDelta.sqrMagnitude;
        return (distSqr >= minRange * minRange) && (distSqr <= maxRange * maxRange);
    }

	// Task to test if an enemy is close and attack
    public BehaveResult TickAction(Behave.Runtime.Tree sender)
    {
        // A missing or dead enemy counts as finished rather than failed, after the attack is
        // ended.
        if (mEnemy == null || !mEnemy.IsAlive)
        {
            EndAttack();
            return BehaveResult.Success;
        }

        // Check if the enemy is within attack range
        bool isEnemyInRange = IsEnemyInCombatRange();

        if (isEnemyInRange)
        {
            BaseWeapon weapon = mCurrentWeapon;
            if (null == weapon)
            {
                mLogger.Warn("No weapon!");
                EndAttack();
                return BehaveResult.Failure;
            }

            // Enemy is in range, attack if possible.
            BaseWeapon.BeginAttackResult result = weapon.BeginAttack(GetEnemyTransform());
            // Stored before branching so LastAttackResult reflects this tick, failures included.
            mLastAttackResult = result;
            if (BaseWeapon.BeginAttackResult.Success == result)
            {
                // Navigation drops to idle priority once the attack starts, and the task stays
                // Running while attacks keep succeeding.
                mAgent.PathBehavior.SetNavPriority(NavBehavior.NavPriority.Idle);

				if(!animAttackOnly){//Lock to an animation anim event
                	DoAttack();
				}

                return BehaveResult.Running;
            }
            else
            {
                // Only CannotReachTarget drops the enemy; other failures keep it so a later tick
                // can retry, with the idle animation played meanwhile.
                if (mLastAttackResult == BaseWeapon.BeginAttackResult.CannotReachTarget)
                {
                    EndAttack();
                }

                mAgent.Animator.PlayIdle(true);

                return BehaveResult.Failure;
            }
        }
        else
        {
            mLogger.Debug("TickAttackAction: enemy out of range, fail");
            return BehaveResult.Failure;
        }
    }

    // Try to set the current enemy
    // Note, you could call this to set the enemy then lerp attack
    // and that would fail (because attack will fail) but still set the enemy.
    public BaseCharacter GetEnemy()
    {
        return mEnemy;
    }

    /// <summary>
    /// Order matters: the self-target check comes first, and the attack point is released even when
    /// the enemy is unchanged. Only a real change resets hate, ends the weapon attack and updates
    /// navigation.
    /// </summary>
    public void SetEnemy(BaseCharacter enemy)
    {
        if (enemy != null && enemy.gameObject == gameObject)
        {
            Debug.Log("CombatBehavior attempted to set enemy to self, ignoring");
            return;
        }

        SetAttackPoint(null);

        if (enemy == mEnemy)
        {
            return;
        }

        mEnemyHate = 0;

        if (mCurrentWeapon != null)
        {
            mCurrentWeapon.EndAttack();
        }

        mEnemy = enemy;
        mLogger.Debug("Set enemy " + mEnemy);

        if (null != enemy && SetEnemyHappened != null)
        {
            SetEnemyHappened();
        }

        // For a new enemy the agent runs, follows within the weapon's range, activates the weapon
        // on the target and asks to tick next frame. Clearing the enemy leaves the navigation
        // settings as they were.
        NavBehavior behavior = GetComponent<NavBehavior>();
        if (null != enemy)
        {
            behavior.SetMoveType(NavBehavior.MoveType.Run);
            if (mCurrentWeapon != null)
            {
                behavior.SetFollowPrecision(mCurrentWeapon.range);
                mCurrentWeapon.Activate(enemy);
            }
            mAgent.TickNextFrame();
        }
    }
}
