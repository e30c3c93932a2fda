/*
 * Drives one character's AI by ticking a behaviour tree whose action callbacks are the Tick and
 * Init overrides in this class. Start builds the tree and then loops, waiting `frequency` seconds
 * between ticks, or a single frame when it is zero; actions choose the next delay through
 * NextTick, and TickNextFrame cuts a wait that is already running short. A separate coroutine
 * polls the enemy sensor every 0.15 s into a shared enemy list. Target selection sorts that list
 * by nav-mesh path length and passes the chosen enemy to CombatBehavior and NavBehavior. Damage
 * and death events from BaseCharacter drive stunning, retaliation and teardown, and tree actions
 * read fields tracking merge, spawn and scripted-sequence state.
 */
#define LOG_ERROR
#define LOG_INFO
#define LOG_WARN
#define LOG_FINE

using Behave.Runtime;
using PL;
using System;
using System.Collections;
using System.Collections.Generic;
using UnDO;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

/// <summary>
/// Unity adds these three components when this one is added, so Awake finds them; NavBehavior and
/// SenseEnemies are not required and are only checked and logged by GetComponentVerify.
/// </summary>
[RequireComponent(typeof(BaseCharacter))]
[RequireComponent(typeof(ZombieAnimationSynchronizer))]
[RequireComponent(typeof(CombatBehavior))]
public class CombatAgent: BACombatBehaviorLibrary_NewCombatAgentBlueprint
{
    /// <summary>
    /// Raised from SpawnComplete with this agent, and only when the character was still marked as
    /// spawning.
    /// </summary>
    public event Action<CombatAgent> SpawnCompleted;
    /// <summary>
    /// Raised from SenseEnemies when a scan returns a non-empty enemy set that differs, as a
    /// multiset, from the previous one.
    /// </summary>
    public event Action SenseNewEnemyHappened;
    /// <summary>
    /// Raised on every take-interest tick once rotation has finished, with the current sensed enemy
    /// list.
    /// </summary>
    public event Action<List<BaseCharacter>> TakeInterest;

    /// <summary>
    /// A frequency of exactly zero makes the Start loop wait one frame instead of running a timed
    /// wait.
    /// </summary>
    private const float FREQ_INSTANT = 0.0f;
    /// <summary>
    /// About a thirtieth of a second; used while moving to a destination so path following is
    /// ticked often.
    /// </summary>
    private const float FREQ_FAST = 0.033333335f;

    /// <summary>
    /// Comparisons rely on this numeric order: `aggro &lt; Chase` and `aggro &gt;= Chase` treat
    /// Chase as the top level, and negative values never count as chasing.
    /// </summary>
    public enum AggroLevel
    {
        Any = -1000,
        IgnoreSensor = -100,
        Wander = -10,
        Cower = -2,
        Flee = -1,
        /// <summary>
        /// Zero means "leave aggro alone" in sensor results and in aggroOnAttacked, so Start does
        /// not accept it as a starting level.
        /// </summary>
        NoChange = 0,
        TakeInterest = 1,
        Chase = 2,
    }

    [SerializeField]
    private bool holdPosition;

    private Tree mTree;
    /// <summary>
    /// Seconds the Start loop waits before the next tree tick; actions overwrite it each tick
    /// through NextTick or by direct assignment.
    /// </summary>
    private float frequency;
    /// <summary>
    /// Set when the attack action runs and cleared by ResetAttackAction; read by IsInCombat.
    /// </summary>
    private bool _InAttack;
    /// <summary>
    /// True while RotateCoroutine is turning the body; clearing it from outside ends that coroutine
    /// on its next frame.
    /// </summary>
    private bool _Rotating;
    /// <summary>
    /// Set by the idle action; SenseEnemiesCoroutine skips scanning while it is true because the
    /// idle tick scans for itself.
    /// </summary>
    private bool mIsIdle;
    /// <summary>
    /// Set when a scan finds a changed enemy set, so SelectEnemy re-sorts the list only after the
    /// set has changed.
    /// </summary>
    private bool hasNewEnemiesSinceLastSelection;

    public float aiFrequency;

    /// <summary>
    /// Current aggression; the sensor, damage reactions and reload failure can change it at
    /// runtime.
    /// </summary>
    public AggroLevel aggro = AggroLevel.Chase;
    /// <summary>
    /// Applied by OnDamaged when hit by a hostile attacker; NoChange keeps the current aggro.
    /// </summary>
    public AggroLevel aggroOnAttacked;

    /// <summary>
    /// Seconds taken to blend from ragdoll poses to the spawn animation pose; used as a divisor, so
    /// it must be above zero.
    /// </summary>
    public float interpolateSpawnPoseTime = 1.0f;

    /// <summary>
    /// Replaced wholesale by every SenseEnemies call; index 0 is treated as the preferred target
    /// after sorting.
    /// </summary>
    private List<BaseCharacter> mEnemies = new List<BaseCharacter>(0);
    /// <summary>
    /// Non-null while taking part in a merge; cleared when the merge finishes, fails or is
    /// cancelled.
    /// </summary>
    private MergeGroup mMergeGroup;

    public bool isStunned;
    /// <summary>
    /// Absolute time (Time.time) at which the current stun ends; only ever moved later by Stun.
    /// </summary>
    public float endStun;
    public NavBehavior PathBehavior { get; private set; }
    public PL.Prolog mLogger;

    private CombatBehavior mCombatBehavior;
    private ZombieAnimationSynchronizer mAnimator;
    private BaseCharacter mCharacter;
    private Commandable mCommandable;
    private SenseFlesh mSenseFlesh;
    private UnitProfile mUnitProfile;
    /// <summary>
    /// Aggro captured in Start after validation; SenseEnemies returns to it when no enemies or
    /// commanders remain nearby.
    /// </summary>
    private AggroLevel mInitialAggro;
    private FleeActivity mFleeActivity;

    /// <summary>
    /// Cleared by TickImmediate and TickNextFrame to end a running WaitForSecondsOrTick early.
    /// </summary>
    private bool _IsWaitingForTick;

    public CombatBehavior CombatBehavior { get { return mCombatBehavior; } }
    public FleeActivity FleeActivity { get { return mFleeActivity; } }
    public Commandable Commandable { get { return mCommandable; } }
    public BaseCharacter Character { get { return mCharacter; } }
    public ZombieAnimationSynchronizer Animator { get { return mAnimator; } }
    public SenseEnemies Sensor { get; set; }
    public List<BaseCharacter> Enemies { get { return mEnemies; } }

    /// <summary>
    /// Tick interval in seconds used when no action asks for something else, restored by idle and
    /// by many action results.
    /// </summary>
    float defaultFrequency = 0.25f;

    public bool IsIdle() { return mIsIdle; }
    public bool IsInCombat() { return _InAttack; }

    public bool IsMerging() { return null != mMergeGroup; }

    public bool IsAlive { get { return mCharacter.IsAlive; } }

    public bool IsSelected() { return mCharacter.IsSelected(); }

    public bool IsSpawning() { return mCharacter.isSpawning; }

    /// <summary>
    /// A unit counts as commandable only when alive and carrying a Commandable component that
    /// reports itself commandable; any missing piece gives false.
    /// </summary>
    public bool IsCommandable()
    {
        return IsAlive && null != mCommandable && mCommandable.IsCommandable;
    }

    /// <summary>
    /// Returns the component or null, logging an error when it is missing, so a missing required
    /// piece shows up at startup rather than at first use.
    /// </summary>
    T GetComponentVerify<T>() where T : Component
    {
        T component = GetComponent<T>();
        if(component==null)
            mLogger.Error("Component " + typeof(T) + " not attached");
        return component;
    }

    /// <summary>
    /// Caches sibling components once. Commandable, SenseFlesh, UnitProfile and FleeActivity are
    /// optional and may stay null, so later code null-checks them.
    /// </summary>
    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        mLogger.Debug("Starting SimpleAgent");
        PathBehavior = GetComponentVerify<NavBehavior>();
        mCombatBehavior = GetComponentVerify<CombatBehavior>();
        mAnimator = GetComponentVerify<ZombieAnimationSynchronizer>();
        mCharacter = GetComponentVerify<BaseCharacter>();
        Sensor = GetComponentVerify<SenseEnemies>();
        mCommandable = GetComponent<Commandable>();
        mSenseFlesh = GetComponent<SenseFlesh>();
        mUnitProfile = GetComponent<UnitProfile>();
        mFleeActivity = GetComponent<FleeActivity>();

        // Both handlers are removed again in Die, so damage after death does not reach this agent.
        mCharacter.DeathEvent += Die;
        mCharacter.DamageEvent += OnDamaged;
    }

    /// <summary>
    /// Runs as a coroutine for the agent's whole life: validates aggro, builds the tree, starts
    /// sensing and then ticks the tree until Die sets mTree to null.
    /// </summary>
    IEnumerator Start()
    {
        if (aggro == AggroLevel.Flee && mFleeActivity == null)
            mLogger.Error("Aggro flee but no flee component!");
        // NoChange cannot be a resting aggro level because SenseEnemies and OnDamaged treat it as
        // "no change"; IgnoreSensor replaces it.
        if (aggro == AggroLevel.NoChange)
        {
            aggro = AggroLevel.IgnoreSensor;
            mLogger.Warn("Aggo set to NoChange (invalid). Changing to IgnoreSensor.");
        }
        mInitialAggro = aggro;

        // The tree calls back into the override methods below, so every Tick action runs inside
        // TickImmediate.
        mTree = BLCombatBehaviorLibrary.InstantiateTree(BLCombatBehaviorLibrary.TreeType.CombatAgent, this);

        frequency = defaultFrequency;

        // A spawning character keeps its spawn animation; others start idle and get one frame for
        // the animator to settle before the first tick.
        if (!mCharacter.isSpawning)
        {
            mAnimator.PlayIdle(false);

            yield return null;
        }

        // Sensing runs on its own 0.15 s timer, independent of the tree tick interval.
        StartCoroutine(SenseEnemiesCoroutine());

        TickImmediate();

        while (Application.isPlaying && mTree != null)
        {
            // For example, frequency 0.25 waits a quarter second unless TickNextFrame is called
            // meanwhile; frequency 0 re-ticks on the very next frame.
            if (frequency != FREQ_INSTANT)
                yield return StartCoroutine(WaitForSecondsOrTick(frequency));
            else  
            // sometimes we find ourselves in a do-nothing state that can be exited 
            // by giving a command or assigning priorities.
            // provide a special case for this state so CPU is used only if valuable.
            if (frequency == FREQ_INSTANT)
                yield return null;
            else
                Debug.LogWarning("Unhandled tick frequency", gameObject);

            // Each action's NextTick call during this tick decides how long the following wait
            // lasts.
            TickImmediate();
        }

        Debug.LogWarning("Ended Agent loop", gameObject);
    }

    /// <summary>
    /// Keeps the enemy list fresh between tree ticks. It skips scanning while spawning, stunned,
    /// idle or carrying out a command, since those states ignore sensed enemies or scan on their
    /// own.
    /// </summary>
    IEnumerator SenseEnemiesCoroutine()
    {
        while (true)
        {
            if (!IsSpawning() && !isStunned && !IsIdle() &&
                (!IsCommandable() || !mCommandable.IsInCommand()))
            {
                SenseEnemies();
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Tests whether the other character's layer bit is set in the sensor's enemy mask; for
    /// example, layer 9 maps to bit 512, and if that bit is clear the character counts as friendly.
    /// </summary>
    public bool IsFriendly(BaseCharacter other)
    {
        if (null == Sensor)
            return true; // No sensor means cannot attack, so treat every enemy as friendly
        return 0 == (Sensor.enemyLayers & (1 << other.gameObject.layer));
    }

    /// <summary>
    /// Waits until the given seconds pass or until the flag is cleared. On early release it yields
    /// one more frame before returning, so the release takes effect on the frame after the clearing
    /// call.
    /// </summary>
    IEnumerator WaitForSecondsOrTick(float seconds)
    {
        float startTime = Time.time;
        _IsWaitingForTick = true;
        while (Time.time < startTime + seconds)
        {
            yield return null;
            if (!_IsWaitingForTick)
            {
                yield return null;
                break;
            }
        }
        _IsWaitingForTick = false;
    }

    /// <summary>
    /// Compares two characters by squared nav-mesh path length from this agent; a target with no
    /// path found gets infinity and so sorts after any reachable one.
    /// </summary>
    int CompareDistance(BaseCharacter a, BaseCharacter b)
    {
        if (a == b)
            return 0;
        float aDist = Mathf.Infinity;
        float bDist = Mathf.Infinity;
        // One NavMeshPath instance is reused for both queries; each CalculatePath overwrites it.
        NavMeshPath path = new NavMeshPath();
        if (NavMesh.CalculatePath(transform.position,
                a.transform.position,
                PathBehavior.WalkableMask,
                path))
        {
            aDist = NavUtil.GetPathLengthSqr(path);
        }
        if (NavMesh.CalculatePath(transform.position,
                b.transform.position,
                PathBehavior.WalkableMask,
                path))
        {
            bDist = NavUtil.GetPathLengthSqr(path);
        }
        return aDist.CompareTo(bDist);
    }

    /// <summary>
    /// Compares the lists as multisets: each element of a must remove a distinct match from a copy
    /// of b. For example, a=[x,x] and b=[x,y] have equal counts, but the second x finds nothing
    /// left to remove, so the result is false.
    /// </summary>
    public bool IsSetEqual<T>(List<T> a, List<T> b)
    {
        if (a.Count != b.Count)
            return false;
        List<T> bCopy = new List<T>(b);
        for (int i = 0; i < a.Count; i++)
        {
            if (!bCopy.Remove(a[i]))
            {
                mLogger.Debug("New enemy present in set: " + a[i]);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Does not fully sort: it finds the enemy with the shortest path and swaps it into index 0,
    /// and it removes enemies hidden behind blockers. Iterating backwards keeps indices valid after
    /// RemoveAt.
    /// </summary>
    void SortEnemiesByDistance()
    {
        float closestEnemyDistance = Mathf.Infinity;
        BaseCharacter closestEnemy = null;
        NavMeshPath path = new NavMeshPath();

        Vector3 origin = transform.position;
        for (int i = mEnemies.Count - 1; i >= 0; i--)
        {
            // Null or dead entries, and enemies with no path at all, are left in the list but
            // never chosen as closest.
            if (mEnemies[i] != null && mEnemies[i].IsAlive &&
                NavMesh.CalculatePath(origin,
                    mEnemies[i].transform.position,
                    PathBehavior.WalkableMask,
                    path))
            {
                // A complete path uses its squared length directly as the distance.
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    float distanceSqr = NavUtil.GetPathLengthSqr(path);
                    if (distanceSqr < closestEnemyDistance)
                    {
                        closestEnemyDistance = distanceSqr;
                        closestEnemy = mEnemies[i];
                    }
                }
                else if (path.status == NavMeshPathStatus.PathPartial)
                {
                    // Partial check. distance = partial path + raycast to enemy. Only possible with an active weapon
                    // Raycast START position on plane of closest (walkable) point on mesh
                    Vector3 rayStart = path.corners[path.corners.Length - 1];
                    Vector3 rayEnd = mEnemies[i].transform.position;
                    // Both ends are moved to height 2 so the ray runs horizontally and is tested
                    // only against blocker geometry at that height.
                    rayStart.y = 2;
                    rayEnd.y = 2;
                    Vector3 direction = rayEnd - rayStart;

                    BaseWeapon activeWeapon = mCombatBehavior.GetActiveWeapon();
                    // With no active weapon, a partially reachable enemy is neither removed nor
                    // considered as closest.
                    if (null != activeWeapon)
                    {
                        // Get straight line distance and raycast
                        if (direction.magnitude > activeWeapon.range ||
                            Physics.Raycast(rayStart, direction.normalized,
                                direction.magnitude, (int) GameUtil.LayerBlocker))
                        {
                            // No weapon range, or hits first: not reachable.
                            mLogger.Debug("Raycase partial path revealed a wall, removing hidden enemy " +
                                mEnemies[i]);
                            mEnemies.RemoveAt(i);
                            continue;
                        }

                        // Close enough to attack, use distance
                        // Use plenty length to ensure this path is only selected if it's actually closest
                        float distanceSqr = NavUtil.GetPathLengthSqr(path) + direction.magnitude + 3;
                        if (distanceSqr < closestEnemyDistance)
                        {
                            closestEnemyDistance = distanceSqr;
                            closestEnemy = mEnemies[i];
                        }
                    }

                }
            }
        }

        // Prioritize closest enemy in enemies list
        if (mEnemies.Count > 1 && closestEnemy != null)
        {
            BaseCharacter first = mEnemies[0];
            int closestIndex = mEnemies.IndexOf(closestEnemy);
            mEnemies[0] = closestEnemy;
            mEnemies[closestIndex] = first;
        }
    }

    /// <summary>
    /// Turns at most angularSpeed times deltaTime degrees per call; for example, at 120 degrees per
    /// second and 0.02 s per frame that is 2.4 degrees. Returns true once within 4 degrees of the
    /// target direction.
    /// </summary>
    bool RotateTowards(Vector3 direction)
    {
        Quaternion rotation = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, 
            rotation, PathBehavior.NavAgent.angularSpeed * Time.deltaTime);
        float angle = Quaternion.Angle(transform.rotation, rotation);
        if (angle > 4.0f)
            mLogger.Finer("rotate " + transform.rotation.eulerAngles + " to " + rotation.eulerAngles + " angle=" + angle);
        return angle <= 4.0f;
    }

    /// <summary>
    /// Turns toward a moving transform each frame. The nav agent's own rotation is switched off
    /// meanwhile so the two do not fight over the facing. The loop ends on death, on a destroyed
    /// target, when facing it, or when another method clears _Rotating.
    /// </summary>
    IEnumerator RotateCoroutine(Transform track)
    {
        _Rotating = true;
        PathBehavior.NavAgent.updateRotation = false;
        // Everything up to the first yield runs inside StartCoroutine, so callers see _Rotating
        // already set, or already cleared if the agent was facing the target from the start.
        while (IsAlive && _Rotating && track != null)
        {
            Vector3 diff = mCombatBehavior.GetGroundDifference(track.position, transform.position);
            if (RotateTowards(diff))
                _Rotating = false;
            yield return null;
        }
        // Rotation control goes back to the nav agent however the loop ended.
        PathBehavior.NavAgent.updateRotation = true;
    }


    public override BehaveResult TickDebugAction(Tree sender)
    {
        mLogger.Debug(Time.time + " " + sender.ActiveStringParameter);
        return BehaveResult.Success;
    }

    /// <summary>
    /// Requests an immediate re-tick so the tree moves on without waiting a full interval.
    /// </summary>
    public override BehaveResult TickSuccessAction(Tree sender)
    {
        mLogger.Finer("TickSuccessAction");
        frequency = FREQ_INSTANT;
        return BehaveResult.Success;
    }

    /// <summary>
    /// Runs a pending command if there is one; failing here aborts the current branch so the tree
    /// re-evaluates on the next frame with holdPosition released.
    /// </summary>
    public override BehaveResult TickCmdInterruptAction(Tree sender)
    {
        // if have entity and entity has command: return BehaveResult.Failure
        if (mCommandable != null && mCommandable.ExecCommand())
        {
            mLogger.Debug("CmdInterrupt");
            holdPosition = false;
            TickNextFrame();
            return BehaveResult.Failure;
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// An attack command stays active while its enemy lives, and following resumes; any other
    /// command, or an attack whose enemy is gone, is ended.
    /// </summary>
    public override BehaveResult TickEndCmdAction(Tree sender)
    {
        mLogger.Debug("TickEndCmdAction");
        if (IsCommandable() && mCommandable.IsInCommand())
        {
            if (mCommandable.Status == Commandable.CommandStatus.CmdAttack &&
                mCombatBehavior.GetEnemy() != null && mCombatBehavior.GetEnemy().IsAlive)
            {
                BeginFollowEnemy();
                return BehaveResult.Success;
            }
            else
            {
                mCommandable.EndCommand();
            }
        }
        return BehaveResult.Success;
    }

    public override BehaveResult TickPowerAttackAction(Tree sender)
    {
        // Running for as long as a special ability exists and reports active, which blocks this
        // branch until the ability finishes.
        if (CombatBehavior.GetSpecialAbility() && CombatBehavior.GetSpecialAbility().IsActive())
        {
            mLogger.Finer("TickPowerAttackAction");
            return BehaveResult.Running;
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// Adds a Commandable on demand and returns the existing one when already present, so repeated
    /// calls do not stack components.
    /// </summary>
    public Commandable MakeCommandable()
    {
        if (mCommandable == null)
            mCommandable = gameObject.AddComponent<Commandable>();
        return mCommandable;
    }

    public void RemoveCommandable()
    {
        if (null != mCommandable)
        {
            Destroy(mCommandable);
            mCommandable = null;
        }
    }

    /// <summary>
    /// Only chasing units that are not holding position pick targets. The current enemy is kept
    /// when it lives and can be followed; otherwise it is dropped and a new one is chosen from the
    /// sensed list.
    /// </summary>
    public override BehaveResult TickPickTargetAction(Tree sender)
    {
        if (aggro != AggroLevel.Chase || holdPosition)
            return BehaveResult.Failure;

        mLogger.Debug("TickPickTargetAction");
        if (mCombatBehavior.GetEnemy() != null && mCombatBehavior.GetEnemy().IsAlive)
        {
            // A failed previous path counts as unusable even if the enemy is alive, which forces a
            // fresh selection.
            if (!PathBehavior.Failed && BeginFollowEnemy())
                return BehaveResult.Success;
            else
            {
                mLogger.Debug("Failed to use current enemy, deselect");
                mCombatBehavior.SetEnemy(null);
            }
        }    

        if (mEnemies == null || mEnemies.Count == 0)
        {
            //Nothing to do but stand there
            mLogger.Finer("TickPickTargetAction: No enemies, fail");
            return BehaveResult.Failure;
        }

        if (SelectEnemy())
            return BehaveResult.Success;


        mLogger.Debug("Failed to begin following enemy");
        return BehaveResult.Failure;
    }


    public override BehaveResult TickCancelEnemyAction(Tree sender)
    {
        mLogger.Debug("TickCancelEnemyAction");
        mCombatBehavior.SetEnemy(null);
        return BehaveResult.Success;
    }

    /// <summary>
    /// Runs every frame until the ground-plane direction to the enemy is within the 4-degree
    /// tolerance of RotateTowards.
    /// </summary>
    public override BehaveResult TickFaceEnemyAction(Tree sender)
    {
        mLogger.Finer("TickFaceEnemyAction");
        BaseCharacter enemy = mCombatBehavior.GetEnemy();
        if (enemy == null || !enemy.IsAlive)
        {
            mLogger.Debug("TickFaceEnemyAction failure, no enemy");
            return BehaveResult.Failure;
        }
        Vector3 direction = mCombatBehavior.GetGroundDifference(enemy.transform.position, transform.position);

        // Differences in rotation may cause neverending messy behavior
        if (RotateTowards(direction))
            return BehaveResult.Success;

        NextTick(FREQ_INSTANT);
        return BehaveResult.Running;
    }

    /// <summary>
    /// Clearing _Rotating also stops any running RotateCoroutine on its next frame.
    /// </summary>
    public override void ResetAttackAction(Tree sender)
    {
        mLogger.Debug("Reset attack action");
        _InAttack = false;
        _Rotating = false;
    }

    /// <summary>
    /// Hands the attack to CombatBehavior and sets the next tick interval from the result; while
    /// the attack keeps running against a living enemy, the body is turned to face it.
    /// </summary>
    public override BehaveResult TickAttackAction(Tree sender)
    {
        mLogger.Debug("TickAttackAction");
        // Any aggro below Chase, such as cowering or fleeing, resets the whole tree instead of
        // attacking.
        if (aggro < AggroLevel.Chase)
        {
            mLogger.Debug("TickAttackAction: aggro below chase");
            ResetTree();
            return BehaveResult.Failure;
        } 

        _InAttack = true;
        
        BehaveResult result = mCombatBehavior.TickAction(sender);

        if (result == BehaveResult.Running && mCombatBehavior.GetEnemy() != null &&
            mCombatBehavior.GetEnemy().IsAlive)
        {
            if (!_Rotating)
                StartCoroutine(RotateCoroutine(mCombatBehavior.GetEnemyTransform()));

            //Delay to prevent instant reattacks that dodge the attack delay time. Change as needed.
            NextTick(mCombatBehavior.GetActiveWeapon().attackDelay + UnityEngine.Random.Range(-0.1f, 0.1f));
        }
        else
        {
            NextTick(defaultFrequency);
        }

        return result;
    }

    /// <summary>
    /// Restarts the tree from its root and releases any running wait so the new evaluation happens
    /// on the next frame.
    /// </summary>
    public void ResetTree()
    {
        mLogger.Debug("ResetTree");
        mTree.Reset();
        TickNextFrame();
    }

    /// <summary>
    /// Leaves spawn, stun and merge states alone, since a reset would cut those branches before
    /// they finish.
    /// </summary>
    public void ResetMain()
    {
        if (!IsSpawning() && !isStunned && !IsMerging())
            ResetTree();
    }

    void NextTick(float seconds)
    {
        frequency = seconds;
    }

    /// <summary>
    /// Clears the wait flag first so that a wait left running does not stretch this tick.
    /// Exceptions from actions are logged and the tree is reset, which keeps the Start loop alive.
    /// </summary>
    void TickImmediate()
    {
        if (mTree == null)
            return;
        _IsWaitingForTick = false;
        try
        {
            mTree.Tick();
        }
        catch (Exception ex)
        {
            mLogger.Error("CombatAgent loop error in Behave tick: " + ex.ToString());
            mLogger.Error("Last Tick: " + mTree.LastTickedAction + ": " + mTree.LibraryActionNames[mTree.LastTickedAction-1]);
            mTree.Reset();
        }
    }

    /// <summary>
    /// Only shortens a wait already in progress; WaitForSecondsOrTick sets the flag to true when it
    /// starts, so a call made before the next wait begins has no lasting effect.
    /// </summary>
    public void TickNextFrame()
    {
        _IsWaitingForTick = false;
    }


    /// <summary>
    /// Always succeeds; when spawning it also raises the nav priority so other agents treat this
    /// one as spawning.
    /// </summary>
    public override BehaveResult InitSpawnAction(Tree sender)
    {
        if (mCharacter.isSpawning)
        {
            PathBehavior.SetNavPriority(NavBehavior.NavPriority.Spawning);
            mLogger.Finer("InitSpawnAction: spawning");
            return BehaveResult.Success;
        }
        return BehaveResult.Success;
    }

    public override BehaveResult TickSpawnAction(Tree sender)
    {
        // Spawn can be interrupted but not ended by commands, changes in aggressiveness, or changing priority.
        // Override conditionals to let them do what they want, but spawn will not end until spawning is complete.
        // When we're spawned, it will be in animation, and on TickIdle will find it free to do whatever.

        if (mCharacter.isSpawning)
        {
            mLogger.Finer("TickSpawn: spawning");
            return BehaveResult.Running;
        }

        mLogger.Debug("TickSpawn: success");
        return BehaveResult.Success;
    }

    /// <summary>
    /// isSpawning is set before the blend starts so TickSpawnAction reports Running until
    /// SpawnComplete clears it.
    /// </summary>
    public void DoResurrection(Pose[] ragdollPoses, Transform ragdollHipTransform)
    {
        mCharacter.isSpawning = true;
        StartCoroutine(InterpolateToSpawnPose(ragdollPoses, ragdollHipTransform));
    }

    /// <summary>
    /// Starts the spawn animation, reads its target poses, then blends every bone from the ragdoll
    /// pose to the matching spawn pose over interpolateSpawnPoseTime with animation checks switched
    /// off.
    /// </summary>
    IEnumerator InterpolateToSpawnPose(Pose[] ragdollPoses, Transform ragdollHipTransform)
    {
        bool hasRagdollTransform = ragdollHipTransform != null;
        Quaternion ragdollHipOrientation = hasRagdollTransform ? 
                ragdollHipTransform.rotation : Quaternion.identity;

        // 1. Dictionary mapping from pose name to index
        Dictionary<string,int> ragdollDictionary = ZombieAnimationSynchronizer.GetPoseDictionary(ragdollPoses);
        
        // 2. Animate!
        
        if (mAnimator.spawnAnimations.Count > 1)
            mAnimator.PlaySpawn(hasRagdollTransform, ragdollHipOrientation);
        else if (mAnimator.spawnAnimations.Count == 1)
            mAnimator.PlaySpawn();
        else
        {
            mLogger.Debug("No spawn animations found, blending to idle and leaving spawn state");
            mAnimator.PlayIdle(false);
        }
        
        // 3. Read animation poses
        Pose[] spawnPoses = mAnimator.GetPoses(ragdollPoses, ragdollDictionary);
        
        // 4. Disable animation checks
        mAnimator.EnableAnimation(false);
        
        // 5. Interpolate from ragdoll to spawn pose!
        int len = ragdollPoses.Length;
        float dt = 0.0f;
        while(dt < interpolateSpawnPoseTime)
        {
            // Bone transforms are fetched again every frame, and index i must line up across
            // ragdollPoses, spawnPoses and these transforms through the shared pose dictionary.
            List<Transform> transforms = mAnimator.GetTransforms(ragdollDictionary);
            
            dt = Mathf.Clamp(dt, 0.0f, interpolateSpawnPoseTime); // total time
            
            // For example, with a 1-second blend and 0.02 s frames, t advances 0, 0.02, 0.04 and
            // so on, taking about 50 frames.
            float t = dt / interpolateSpawnPoseTime;
            
            for(int i=0; i<len; i++)
            {
                if(spawnPoses[i] != null && transforms[i] != null)
                {
                    Pose pose = Pose.Slerp(ragdollPoses[i], spawnPoses[i], t);
                    // The name check stops a pose from being written onto a bone whose list order
                    // differs.
                    if (pose.Name == transforms[i].name)
                        pose.UpdateTransform(transforms[i]);
                    else
                        Debug.LogError("Skipping " + pose.Name);
                }
            }
            
            yield return null;
            
            dt += Time.deltaTime;
        }
        
        // 6. Re-enable animation checks
        mAnimator.EnableAnimation(true);
        
        // 7. If no animation then spawn is actually finished since spawn anim ended
        if (mAnimator.spawnAnimations.Count == 0)
        {
            SpawnComplete();
        }
    }

    /// <summary>
    /// Only acts at Flee aggro and delegates to FleeActivity; while fleeing runs, the tree is
    /// re-ticked every half second.
    /// </summary>
    public override BehaveResult TickFleeAction(Tree sender)
    {
        if (aggro == AggroLevel.Flee)
        {
            if (mFleeActivity == null)
            {
                mLogger.Warn("Ticked flee, no flee component on GameObject!");
                return BehaveResult.Failure;
            }
                    
            BehaveResult result = mFleeActivity.Tick();
            if (result == BehaveResult.Running)
            {
                NextTick(0.5f);
            }
            return result;
        }

        return BehaveResult.Failure;
    }

    /// <summary>
    /// Cowers in place while any enemy is sensed, rechecking every half second; success once the
    /// list is empty lets the tree leave the branch.
    /// </summary>
    public override BehaveResult TickCowerAction(Tree sender)
    {
        if (aggro != AggroLevel.Cower)
            return BehaveResult.Failure;

        if (mEnemies.Count > 0)
        {
            PathBehavior.PausePath();
            PathBehavior.SetNavPriority(NavBehavior.NavPriority.Cower);
            mAnimator.PlayCower();
            NextTick(0.5f);
            return BehaveResult.Running;
        }

        return BehaveResult.Success;
    }

    /// <summary>
    /// Stops moving, turns toward the first sensed enemy, then plays the take-interest animation
    /// and raises TakeInterest on every tick once facing it. It stays Running until aggro changes
    /// or no enemy is left.
    /// </summary>
    public override BehaveResult TickTakeInterestAction(Tree sender)
    {
        if (aggro != AggroLevel.TakeInterest)
        {
            // Clearing the flag here stops a rotation left over from an earlier take-interest
            // tick.
            _Rotating = false;
            return BehaveResult.Failure;
        }

        mLogger.Fine("TickTakeInterestAction");
        TickNextFrame();

        PathBehavior.EndPath();

        if (mEnemies == null || mEnemies.Count == 0 || mEnemies[0] == null)
        {
            // No interest (spotted enemy left)
            return BehaveResult.Failure;
        }

        if (!_Rotating)
            StartCoroutine(RotateCoroutine(mEnemies[0].transform));

        // When the agent already faces the enemy, the coroutine clears _Rotating before returning,
        // so this same tick goes straight to the interest branch.
        if (_Rotating)
        {
            mAnimator.PlayRun();
        }
        else
        {
            // Rotation complete, begin taking interest (move, scan, etc)

            // Only play if not already animating (spam prevention)
            if (!mAnimator.IsAnimating())
                mAnimator.PlayItAgainSam(true, false);

            mAnimator.PlayTakeInterest();

            if (TakeInterest != null)
                TakeInterest(mEnemies);
        }
        return BehaveResult.Running;
    }

    /// <summary>
    /// Follows the current path and ticks at about 30 Hz. Under an attack-position command it also
    /// switches to any reachable sensed enemy, ending the command and resetting the tree to begin
    /// the fight.
    /// </summary>
    public override BehaveResult TickMoveToDestinationAction(Tree sender)
    {
        // if NPC directly ordered to attack, AttackPosition command:
        // ignore combat, just seek the target, but attack along the way if in range
        if (IsCommandable() && Commandable.Status == Commandable.CommandStatus.CmdAttackPosition)
        {
            // This AI will intercept any enemies within range that come sufficient near the destination
            int enemies = mEnemies.Count;

            // attack new enemies while en route
            if (enemies > 0 && SelectEnemy())
            {
                // found
                Commandable.EndCommand();
                ResetTree();
                mLogger.Debug("Intercepting " + mCombatBehavior.GetEnemy());
            }
        }

        NextTick(FREQ_FAST);

        BehaveResult result = PathBehavior.TickAction(sender);
        mLogger.Finer("TickMoveToDestinationAction result=" + result);

        return result;
    }

    /// <summary>
    /// Plays walk or idle depending on residual velocity, scans for enemies itself, and succeeds as
    /// soon as ShouldInterruptIdle finds a reason to leave idle.
    /// </summary>
    public override BehaveResult TickIdleAction(Tree sender)
    {
        mLogger.Finer("TickIdleAction");

        // A squared speed of 0.1 is a speed of about 0.32 units per second.
        if (PathBehavior.NavAgent.velocity.sqrMagnitude > 0.1f)
            mAnimator.PlayWalk();
        else
            mAnimator.PlayIdle(true);

        if (holdPosition)
        {
            mLogger.Fine("TickIdleAction: Holding position");
            NextTick(0.5f);
            return BehaveResult.Running;
        }

        // END ASAP CONDITIONALS ------------------------------------------------------

        SenseEnemies();

        // mIsIdle is cleared before returning so SenseEnemiesCoroutine starts scanning again right
        // away.
        if (ShouldInterruptIdle())
        {
            mLogger.Debug("IdleInterrupt " + Time.time);
            mIsIdle = false;
            return BehaveResult.Success;
        }

        mIsIdle = true;
        PathBehavior.SetNavPriority(NavBehavior.NavPriority.Idle);

        frequency = defaultFrequency;
        return BehaveResult.Running;
    }

    /// <summary>
    /// Checks the reasons to leave idle in order: an existing enemy, sensed enemies, a ready
    /// script, a flee condition, then a ready nav behaviour. The first match wins.
    /// </summary>
    bool ShouldInterruptIdle()
    {
        // Begin following enemy
        // If engaging, do so now. Note that this does not check if in the COMBAT state;
        // This is to recognize it is IDLE aggro while following and attacking.
        if (mCombatBehavior.GetEnemy() != null)
        {
            mLogger.Debug("Interrupt: Has enemy");
            return true;
        }

        // Begin hunting enemy
        // Looking for a target to follow and set as an enemy
        // Skip this check if aggro is below chase, or ignoring enemies
        if (aggro >= AggroLevel.Chase && mEnemies.Count > 0)
        {
            if (SelectEnemy())
            {
                mLogger.Debug("Aggro interrupt: selected reachable enemy");
            }
        }
        else if (aggro != AggroLevel.IgnoreSensor && mEnemies.Count > 0)
        {
            mLogger.Debug("Interrupt: found enemy");
            return true;
        }

        // Interruptable script
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.IsReady())
        {
            mLogger.Debug("SequenceBehavior interrupt");
            return true;
        }

        if (mFleeActivity != null && mFleeActivity.ShouldFlee())
        {
            mLogger.Debug("Interrupt: Flee");
            return true;
        }

        // Conditions inside NavBehavior to be checked
        if (PathBehavior.IsReady())
        {
            mLogger.Debug("Interrupt: PathBehavior is ready");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Succeeds only when a SequenceBehavior is attached and ready, and re-ticks next frame so the
    /// script starts quickly.
    /// </summary>
    public override BehaveResult TickShouldRepeatScriptAction(Tree sender)
    {
        // Leading conditional to end idle state if for seqbehaviors
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.IsReady())
        {
            mLogger.Debug("TickShouldRepeatScript success");
            TickNextFrame();
            return BehaveResult.Success;
        }

        return BehaveResult.Failure;
    }

    /// <summary>
    /// Cancels an enabled, interruptible script when a command, combat or sensed target appears;
    /// failure aborts the script branch.
    /// </summary>
    public override BehaveResult TickInterruptScriptAction(Tree sender)
    {
        // Interrupt SequenceBehavior if any interrupts
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.isInterruptible && sequence.enabled)
        {
            if (CheckInterruptScript())
            {
                mLogger.Debug("SequenceBehavior interrupted");
                sequence.Cancel();
                return BehaveResult.Failure;
            }
        }

        return BehaveResult.Success;
    }

    /// <summary>
    /// Any single condition is enough. The sensor scan here only tests for results, and its
    /// reported aggro is thrown away.
    /// </summary>
    bool CheckInterruptScript()
    {
        // Interrupt for new command 
        if (IsCommandable() && mCommandable.IsReady())
        {
            mLogger.Debug("Command interrupt");
            return true;
        }

        // Interrupt for enemies
        if (mCombatBehavior.IsReady())
        {
            mLogger.Debug("Combat interrupt");
            return true;
        }

        // Interrupt for anything the sensor detects that would make this unit act
        AggroLevel aggro;
        if (this.aggro != AggroLevel.IgnoreSensor &&
            Sensor != null && Sensor.enabled &&
            Sensor.Scan(out aggro).Count > 0)
        {
            mLogger.Debug(" " + Sensor + " interrupt");
            return true;
        }

        if (mSenseFlesh != null && mSenseFlesh.Scan().Count>0)
        {
            mLogger.Debug(" " + mSenseFlesh + " interrupt");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hands the tree to the script's Begin result and resets the tick interval to the default.
    /// </summary>
    public override BehaveResult TickBeginScriptAction(Tree sender)
    {
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.IsReady())
        {
            NextTick(defaultFrequency);
            return sequence.Begin(sender);
        }

        mLogger.Debug("TickBeginScriptAction fail");
        return BehaveResult.Failure;
    }

    public override BehaveResult TickPlayAnimationAction(Tree sender)
    {
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.enabled)
        {
            return sequence.TickAction(sender);
        }

        mLogger.Debug("TickPlayAnimationAction fail");
        return BehaveResult.Failure;
    }

    /// <summary>
    /// Always succeeds, so a failed script never blocks the tree; an active script is cancelled
    /// first.
    /// </summary>
    public override BehaveResult TickScriptFailureAction(Tree sender)
    {
        SequenceBehavior sequence = GetComponent<SequenceBehavior>();
        if (sequence != null && sequence.enabled)
        {
            mLogger.Warn("TickScriptFailureAction");
            sequence.Cancel();
            TickNextFrame();
        }
        return BehaveResult.Success;
    }

    /// <summary>
    /// Joins a merge group and drops combat. A member that is not yet in place follows the merge
    /// target, or, in a two-member group where this agent is the target, follows the other member,
    /// at a follow distance of 1.
    /// </summary>
    public void StartMerge(MergeGroup mergeGroup)
    {
        mMergeGroup = mergeGroup;
        mCombatBehavior.SetEnemy(null);
        PathBehavior.EndPath();

        if (!mMergeGroup.IsReadyToMerge(this))
        {
            CombatAgent followTarget = mergeGroup.MergeTarget;

            // Follow other group member if possible (for up to 3 entities)
            if (mergeGroup.MergeTarget == this && mergeGroup.Group.Count == 2)
            {
                followTarget = mergeGroup.Group[0];
                if (followTarget == this)
                    followTarget = mergeGroup.Group[1];
            }
                
            // The target of a larger group does not follow anyone, because followTarget stays
            // itself.
            if (followTarget != this)
                BeginFollowTarget(followTarget.transform, 1);

            // A stunned member gets its new path paused right away; TickStunnedAction resumes it
            // once the stun ends.
            if (isStunned)
                PathBehavior.PausePath();
        }
        // Recieved by group since most will not fulfill IsReadyToMerge()
        // Recieved by target if they were close enough (small merge groups)
    }

    /// <summary>
    /// Safe to call more than once: it returns at once when there is no group. A merge already
    /// under way or finished is left for the group to complete.
    /// </summary>
    public void CancelMerge()
    {
        if (null == mMergeGroup)
            return;

        PathBehavior.EndPath();

        // Fail attempt to merge if active (otherwise the trigger is gonna do it, don't want to cancel that)
        if (mMergeGroup.MergeState != MergeState.MergeDone && mMergeGroup.MergeState != MergeState.PerformingMerge)
        {
            mLogger.Info("CancelMerge");
            mMergeGroup.Cancel();
        }
            
        mMergeGroup = null;
    }

    public override BehaveResult InitIsReadyToMergeAction(Tree sender)
    {
        if (mMergeGroup != null && mMergeGroup.MergeState == MergeState.WaitingForMerge)
        {
            mLogger.Debug("Ready to merge");
            return BehaveResult.Success;
        }

        mLogger.Debug("Not ready to merge");
        return BehaveResult.Failure;
    }

    /// <summary>
    /// Drives one member's part of the merge from the group's shared state. Waiting and performing
    /// return Running; done and failed clear mMergeGroup so IsMerging becomes false.
    /// </summary>
    public override BehaveResult TickMergeAction(Tree sender)
    {
        if (null == mMergeGroup)
        {
            mLogger.Debug("TickMergeAction: No merge group, fail");
            return BehaveResult.Failure;
        }

        // Regroup - nobody is merged yet
        // Merge a zombie - target is trying to merge with you
        // Be merged - you were merged into a target
        // Wait for other group merge result
        switch (mMergeGroup.MergeState)
        {
            case MergeState.WaitingForMerge:
                {
                    mLogger.Debug("TickMergeAction: WaitingForMerge...");
                    if (!mMergeGroup.IsReadyToMerge(this))
                    {
                        // The limit to Vector3.Distance is not precise enough
                        float precision = GetFollowPrecision(mMergeGroup.MergeTarget.transform);
                        // For example, two bodies with x extents of 0.5 give a precision of 1.15,
                        // so the merge starts within 2.65 units.
                        if (Vector3.Distance(transform.position, mMergeGroup.MergeTarget.transform.position) < precision + 1.5f)
                        {
                            mLogger.Debug("Merged!");
                            mAnimator.PlayAgony();
                            mMergeGroup.Merge(this);
                        }
                    }
                    else if (mMergeGroup.MergeTarget == this && mMergeGroup.Group.Count > 2)
                    {
                        mAnimator.PlayAgony();
                    }
                    return BehaveResult.Running;
                }
            case MergeState.PerformingMerge:
                {
                    mLogger.Debug("TickMergeAction: PerformingMerge...");
                    // Members other than the target are moved by hand, with collider and nav agent
                    // disabled, so physics and pathing do not push back while they are drawn in.
                    if (mMergeGroup.MergeTarget != this)
                    {
                        // Drag face-forward to merge target
                        collider.enabled = false;
                        NavMeshAgent navMeshAgent = GetComponent<NavMeshAgent>();
                        navMeshAgent.enabled = false;

                        Vector3 toMerge = mMergeGroup.MergeTarget.transform.position - transform.position;
                        toMerge.Normalize(); // assume 1 now, but if number changes this will handle it

                        transform.position = transform.position + toMerge * mMergeGroup.MergeDragSpeed;

                        // Facing -toMerge turns the member's front away from the target while it
                        // is pulled backwards into it.
                        transform.forward = Vector3.RotateTowards(transform.forward, -toMerge,
                            mMergeGroup.FleeMaxRadDelta, mMergeGroup.FleeMaxMagDelta);

                        mAnimator.PlayMutate();
                    }
                    else
                    {
                        mAnimator.PlayAgony();
                    }
                    return BehaveResult.Running;
                }
            case MergeState.MergeDone: // success
                {
                    mLogger.Debug("TickMergeAction: MergeDone (success)");
                    mMergeGroup = null;
                    return BehaveResult.Success;
                }
            case MergeState.MergeFailed: // failed..?
                {
                    mLogger.Warn("TickMergeAction: MergeFailed");
                    mMergeGroup = null;
                    return BehaveResult.Failure;
                }
        }
        mLogger.Warn("TickMergeAction: default: MergeFailed");
        mMergeGroup = null;
        return BehaveResult.Failure;
    }

    /// <summary>
    /// Re-ticks exactly when the stun should end; for example, endStun 12.5 at time 11.0 schedules
    /// the next tick 1.5 s later. When it has ended, the flag clears and the paused path resumes.
    /// </summary>
    public override BehaveResult TickStunnedAction(Tree tree)
    {
        float seconds = endStun - Time.time;

        if (seconds > 0.0f)
        {
            mLogger.Debug("TickStunnedAction: still stunned");
            NextTick(seconds);
            return BehaveResult.Running;
        }

        mLogger.Debug("TickStunnedAction: stun complete");
        isStunned = false;
        PathBehavior.Resume();

        return BehaveResult.Success;
    }

    /// <summary>
    /// Fails while stunned so the tree leaves whatever branch it is in.
    /// </summary>
    public override BehaveResult TickStunInterruptAction(Tree sender)
    {
        if (isStunned)
        {
            mLogger.Debug("StunInterrupt");
            return BehaveResult.Failure;
        }
        return BehaveResult.Success;
    }

    // Animation end event
    public void SpawnComplete()
    {
        if (!mCharacter.isSpawning)
            mLogger.Warn("spawn called while already spawned!");
        else
        {
            mLogger.Debug("Spawn complete");
            mCharacter.isSpawning = false;
            mAnimator.PlayIdle(true);
            if (SpawnCompleted != null)
                SpawnCompleted(this);
        }
    }

    /// <summary>
    /// Switches to the combat idle only while still stunned, so a stun that already ended is not
    /// overridden.
    /// </summary>
    public void StunAnimComplete()
    {
        if (isStunned)
            mAnimator.PlayIdleCombat();
    }

    /// <summary>
    /// Turning hold on while active resets the tree so the current chase or move stops; turning it
    /// off waits for the next natural tick.
    /// </summary>
    public void HoldPosition(bool hold)
    {
        if (hold != holdPosition)
        {
            holdPosition = hold;
            if (holdPosition && !IsIdle())
                ResetTree();
        }
    }

    /// <summary>
    /// Applies stun, then retaliates only against a known, hostile attacker when not holding
    /// position and not under command, switching the enemy only at Chase aggro.
    /// </summary>
    void OnDamaged(BaseCharacter thisCharacter, WeaponHit hit)
    {
        if (!IsAlive)
            return;

        if (hit.StunSeconds > 0f)
        {
            bool strong = false;
            // Without a UnitProfile the unit counts as not strong and can be stunned.
            if (mUnitProfile != null)
            {
                strong = mUnitProfile.type == UnitProfile.UnitType.TankZombie ||
                    mUnitProfile.type == UnitProfile.UnitType.BrainZombie;
            }
            if (!strong)
                Stun(hit);
        }

        /* Continue logic if:
         * Hold position is off, and
         * Hit knows who damaged it, who isnt friendly, and
         * It isn't commanded. */
        if (holdPosition)
            return;
        if (null == hit.Attacker)
            return;
        if (IsCommandable() && this.Commandable.IsInCommand())
            return;
        if (IsFriendly(hit.Attacker))
            return;

        // Reaction is necessary from here on

        // Change aggression if requested (Ie stop cowering on hit)
        if (aggroOnAttacked != AggroLevel.NoChange)
        {
            mLogger.Fine("using aggroOnAttacked: " + aggroOnAttacked);
            aggro = aggroOnAttacked;
        }

        // Only attack from a totally sober, non-aggro state
        if (null != mCombatBehavior.GetEnemy() && mCombatBehavior.EnemyHate > 0)
            return;

        // Change target if aggro is chase
        mLogger.Debug("Getting angry at " + hit.Attacker);
        if (aggro == AggroLevel.Chase && mCombatBehavior.GetEnemy() != hit.Attacker)
        {
            mCombatBehavior.SetEnemy(hit.Attacker);
            ResetMain();
            TickNextFrame();
        }
        // Hate is set even without switching target, so a later hit sees the agent as already
        // engaged.
        mCombatBehavior.EnemyHate = 1;
    }

    /// <summary>
    /// Cancels merging, disables pathing and collision, plays a death animation or enables the
    /// ragdoll, then stops every coroutine and clears mTree so the Start loop ends. The early
    /// return for DestroyImmediate blows skips all of that teardown except the merge cancel.
    /// </summary>
    void Die(BaseCharacter deadCharacter, WeaponHit killingBlow)
    {
        mLogger.Debug(" be dead");
        CancelMerge();

        //<HackHack>
        if (killingBlow.DestroyImmediate)
        {
            return;
        }

        PathBehavior.PausePath();
        PathBehavior.NavAgent.enabled = false;
        CapsuleCollider cc = GetComponent<CapsuleCollider>();
        if (cc != null)
            cc.enabled = false;

        // A death animation is used only for a normal blow on a fully spawned unit; crippling
        // blows, spawning units and units without one go to the ragdoll.
        if (!IsSpawning() && !killingBlow.IsCrippling && mAnimator.HasDeathAnim)
        {
            mAnimator.PlayDeath();
        }
        else
        {
            RagdollControl rdc = GetComponent<RagdollControl>();
            if (rdc == null)
            {
                mLogger.Debug("No ragdoll on combat agent.");
            }
            else
            {
                // Stop resurrection of icecarton
                if (killingBlow.CancelResurrectionIfDestroyed)
                {
                    Meatsack meatsack = GetComponent<Meatsack>();
                    if (meatsack != null)
                    {
                        meatsack.CancelResurrection();
                    }
                }

                rdc.EnableRagdoll(true);
            }
        }
        //</HackHack>

        // Stop things
        mCombatBehavior.EndAttack();
        EnergyEffect energyEffect = GetComponent<EnergyEffect>();
        if (energyEffect != null)
            energyEffect.StopEffect();
        // This also ends the Start loop, the sensing coroutine and any rotation or spawn blend
        // still running.
        StopAllCoroutines();
        mTree = null;
        mCharacter.DamageEvent -= OnDamaged;
        mCharacter.DeathEvent -= Die;
    }

    /// <summary>
    /// A hit extends the stun only when it would end later than the current one; for example,
    /// endStun 10 and a 0.5 s hit at time 9 gives 9.5, so nothing changes and the animation is not
    /// restarted.
    /// </summary>
    public void Stun(WeaponHit hit)
    {
        mLogger.Debug("Stunned by " + hit.Attacker);
        if (IsSpawning())
        {
            mLogger.Debug("Spawning, stun ignored.");
            return;
        }

        float end = Time.time + hit.StunSeconds;
        if (end > endStun)
        {
            // extended stun
            mLogger.Debug("Stun extended to " + end);
            endStun = end;
            PathBehavior.PausePath();
            mAnimator.CycleClip(); // otherwise we hit the same "hit point" and it seems like it doesn't blend even though it does

            if (hit.stunType == WeaponHit.StunType.Poision)
            {
                mAnimator.PlayPoisonStun(
                    ZombieAnimationSynchronizer.BlendFlags.Blend | ZombieAnimationSynchronizer.BlendFlags.Rewind);
            } 
            else
            {
                mAnimator.PlayStun(
                    ZombieAnimationSynchronizer.BlendFlags.Blend | ZombieAnimationSynchronizer.BlendFlags.Rewind);     
            }
                
        }


        // Only the first stun resets the tree; later extensions just move endStun.
        if (!isStunned)
        {
            mLogger.Debug("Newly stunned");
            // newly stunned
            isStunned = true;
            ResetTree();
        }
    }

    /// <summary>
    /// Stops moving while reloading and waits the weapon's reload time. A failed reload turns a
    /// unit without a flee component into a fleeing one.
    /// </summary>
    public override BehaveResult TickReloadAction(Tree sender)
    {
        BehaveResult reloadState = mCombatBehavior.TickReload(sender);

        if (reloadState == BehaveResult.Running)
        {
            PathBehavior.EndPath();
            NextTick(mCombatBehavior.GetActiveWeapon().reloadTime);
        }
        else if (reloadState == BehaveResult.Failure)
        {
            // An existing FleeActivity is kept, and aggro is left as it is in that case.
            if (mFleeActivity == null)
            {
                mFleeActivity = gameObject.AddComponent<FleeActivity>();
                aggro = AggroLevel.Flee;
            }
            NextTick(FREQ_INSTANT);
        }
        else
        {
            NextTick(FREQ_INSTANT);
        }

        return reloadState;
    }

    /// <summary>
    /// Keeps the current enemy when the nav behaviour is ready. Otherwise it re-sorts the list if
    /// the set changed and takes index 0, or index 1 when index 0 is the current enemy, and follows
    /// it.
    /// </summary>
    bool SelectEnemy()
    {
        if (mEnemies != null && mEnemies.Count > 0)
        {
            // In combat: Find nav failure or shorter path (gun vs melee?)
            // Idle: Find an available path to target (nav route)
            if (mCombatBehavior.GetEnemy() != null && PathBehavior.IsReady())
            {
                mLogger.Debug("SelectEnemy: Keeping current enemy");
                return BeginFollowEnemy(); // should always return so no infinit loop
            }

            mLogger.Debug("SelectEnemy: Picking new enemy");
            int possibleEnemiesIndex = 0;

            if (hasNewEnemiesSinceLastSelection)
            {
                SortEnemiesByDistance();
                hasNewEnemiesSinceLastSelection = false;
            }

            // No point in enemy swapping if very few enemies
            if (mEnemies.Count > 1 && PathBehavior.IsReady() && mEnemies[possibleEnemiesIndex] == mCombatBehavior.GetEnemy())
            {
                possibleEnemiesIndex++;
            }

            // Check nav path
            if (mEnemies.Count > possibleEnemiesIndex && mEnemies[possibleEnemiesIndex] != null && mEnemies[possibleEnemiesIndex].IsAlive)
            {
                mCombatBehavior.SetEnemy(mEnemies[possibleEnemiesIndex]);
                if (BeginFollowEnemy())
                {
                    return true;
                }
                else
                {
                    mLogger.Warn("Set enemy but unable to follow, unset. " + mEnemies[possibleEnemiesIndex]);
                    mCombatBehavior.SetEnemy(null);
                }
            }
        }

        mLogger.Debug("SelectEnemy: failed to pick/follow enemy"); 
        return false;
    }

    //Sets path to different attackpoint or enemy
    public bool BeginFollowEnemy()
    {
        BaseCharacter enemy = mCombatBehavior.GetEnemy();
        if (enemy != null)
        {
            if (mCombatBehavior.IsEnemyInCombatRange())
            {
                PathBehavior.NoMoveRequired();
                return true;
            }

            float range = mCombatBehavior.GetActiveWeapon().range;
            Transform target = enemy.transform;

            // Significantly reduce range if hitbox attacks are used
            if (range < 2.0f)
            {
                AttackPoint ap = GetNearestAttackPoint(enemy);

                // Attack point not found? Use enemy if we already have one
                if (ap == null)
                {
                    target = enemy.transform;
                    range = mCombatBehavior.GetRangeToEnemy();
                }
                else
                {
                    mLogger.Debug("Got attack point " + ap);
                    mCombatBehavior.SetAttackPoint(ap); // This entity will remember it used this attack point
                    target = ap.transform;
                    range = PathBehavior.defaultFollowPrecision;
                }
            }

            // Read before the new follow request, which may reset it, so AltRoute is tried only
            // when the previous route had failed.
            bool failed = PathBehavior.Failed;
            if (BeginFollowTarget(target, range))
            {
                // If the last route failed but this one succeeds, divert from the
                // past historical standards set by themepark legend
                if (failed)
                {
                    mLogger.Debug("Path failed last reroute, trying something crazy"); 
                    PathBehavior.AltRoute();
                }
                return true;
            }
            else // path failed, choose a different target next time
            {
                mLogger.Warn("Failed to begin following enemy " + enemy + ", unset");
                mCombatBehavior.SetEnemy(null);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the active attack point with the shortest squared nav distance, or null when the
    /// enemy has none; the first active point is taken even if its distance is infinite.
    /// </summary>
    private AttackPoint GetNearestAttackPoint(BaseCharacter enemy)
    {
        AttackPoints attackPoints = enemy.attackPoints;
        if (attackPoints == null || attackPoints.Points == null)
            return null;

        float shortest = Mathf.Infinity;
        AttackPoint shortestPoint = null;

        //Iterate through moving away from point (start with next point, could find it)
        for (int i = 0; i < attackPoints.Points.Length; i++)
        {
            if (!attackPoints.Points[i].gameObject.activeSelf)
                continue;

            float dist = NavUtil.GetPathDistSqr(PathBehavior.NavAgent, attackPoints.Points[i].transform.position);

            mLogger.Finer(attackPoints.Points[i].ToString() + " dist=" + dist);

            // First or closer
            if (shortestPoint == null || (dist < shortest) )
            {
                shortestPoint = attackPoints.Points[i];
                shortest = dist;
                mLogger.Finer("shortest.");
            }
        }
            
        return shortestPoint;
    }

    /// <summary>
    /// Sum of both colliders' half-widths plus a 0.15 margin; for example, 0.4 and 0.6 give 1.15.
    /// Both transforms need colliders.
    /// </summary>
    public float GetFollowPrecision(Transform target)
    {
        return collider.bounds.extents.x + target.collider.bounds.extents.x + 0.15f;
    }

    public bool BeginFollowTarget(Transform target, float range)
    {
        float precision = range;
        PathBehavior.SetFollowPrecision(precision);
        return PathBehavior.FollowTarget(target);
    }

    /// <summary>
    /// Scans unless sensing is off, updates aggro from the scan, flags a changed enemy set for
    /// re-sorting and stores the new list. Returns the count, or 0 without touching the list when
    /// skipped.
    /// </summary>
    public int SenseEnemies()
    {
        if (aggro == AggroLevel.IgnoreSensor)
        {
            return 0;
        }

        SenseEnemies senseEnemies = this.Sensor;
        if (null == senseEnemies || !senseEnemies.enabled)
        {
            return 0;
        }

        AggroLevel newAggro;
        List<BaseCharacter> newEnemies = senseEnemies.Scan(out newAggro);

        if (newAggro != AggroLevel.NoChange)
        {
            // New aggro level detected due to nearby commandable player unit.
            // Just set; scan incorporates if no commandable players present
            mLogger.Fine("Sensor updated dynamic aggro: " + newAggro);
            aggro = newAggro;
        }
        else if (aggro != mInitialAggro && newEnemies.Count == 0)
        {
            // No command units or enemies nearby, don't permanently remove anything
            // if aggro was meant to be temporarily set (cowering, chase), 
            // and don't break script-driven aggro
            if (mCombatBehavior.GetEnemy() == null || !mCombatBehavior.GetEnemy().IsAlive)
            {
                mLogger.Fine("No more enemies in range, returning to initial aggro " + mInitialAggro);
                aggro = mInitialAggro;
            }
        }

        if (newEnemies.Count > 0)
        {
            // Need tick from the unit behind this script, so notify instead of behaviorevents
            if (mEnemies == null || !IsSetEqual(mEnemies, newEnemies))
            {
                hasNewEnemiesSinceLastSelection = true;
                if (SenseNewEnemyHappened != null)
                    SenseNewEnemyHappened();
            }
            mLogger.Finer("SenseEnemies found: " + newEnemies.Count);
        }

        // The old list is replaced even when empty, so enemies that leave sensor range drop out of
        // the list at once.
        mEnemies = newEnemies;
        return mEnemies.Count;
    }
}
