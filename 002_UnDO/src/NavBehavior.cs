/*
 * Moves a character over the navigation mesh on behalf of a behavior tree. Callers first start a
 * move with MoveToPosition or FollowTarget, which compute a path through Reroute and mark the
 * component active, or queue a one-shot Teleport or NoMoveRequired. The tree then calls TickAction
 * every tick. It returns Running while the agent travels, and Success or Failure once
 * GetPathStatus reports arrival, a blocked or stalled path, or a lost path. Awake must run before
 * Start, which picks the walkable mask by whether a Commandable is present and then applies
 * precision and speed.
 */
using System;
using Behave.Runtime;
using PL;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

[RequireComponent(typeof(NavMeshAgent))]
public class NavBehavior : MonoBehaviour
{
    public enum MoveType
    {
        Walk,
        Run,
        Teleport,
        NoMoveRequired
    }

    public enum PathResult
    {
        Arrived,
        InProgress,
        FailedInRange,
        FailedOutOfRange
    }

    /// <summary>
    /// Cast straight into the agent's avoidancePriority, where Unity treats lower numbers as more
    /// important. Idle, Move and Attack share 50, so AttackPoint at 40 outranks them, and Spawning
    /// and Cower sit in between.
    /// </summary>
    public enum NavPriority
    {
        Spawning = 45,
        Cower = 46,
        Idle = 50,
        Move = 50,
        Attack = 50,
        AttackPoint = 40
    }

    /// <summary>
    /// Move type in force before a one-shot Teleport or NoMoveRequired request; TickAction restores
    /// it once that request completes.
    /// </summary>
    private MoveType mLastMoveType;
    /// <summary>
    /// When a stalled agent faces an obstacle, a remaining distance at or under this radius counts
    /// as FailedInRange rather than FailedOutOfRange.
    /// </summary>
    public float acceptanceRadius;
    /// <summary>
    /// SequenceBehavior copies this value back into acceptanceRadius after each scripted step.
    /// </summary>
    public float defaultAcceptanceRadius;
    private float mStoppingDistance;
    /// <summary>
    /// Stopping distance plus 0.05, set by each successful path calculation and used by
    /// GetPathStatus to detect arrival; with the default precision of 0.1 it is 0.15.
    /// </summary>
    private float mEffectiveStoppingDistance;
    /// <summary>
    /// Set by a successful Reroute and cleared by EndPath; FollowPath fails at once while it is
    /// false.
    /// </summary>
    private bool mIsActive;
    private bool mFailed;
    private Transform mFollowTransform;
    private Vector3 mTargetDestination;
    private NavMeshAgent mNavAgent;

    public NavMeshAgent NavAgent {
        get {
            return mNavAgent;
        }
    }

    private Prolog mLogger ;
    /// <summary>
    /// Counts consecutive slow ticks. FollowPath increments it, Resume and renewed movement reset
    /// it, and GetPathStatus reads it.
    /// </summary>
    private int mStalledTicks;

    public float walkSpeed = 2.0f;
    public float runSpeed = 3.5f;
    public NavBehavior.MoveType moveType = NavBehavior.MoveType.Run;
    public bool updateRotation = true;
    public bool updatePosition = true;
    public float defaultFollowPrecision = 0.1f;
    private NavMeshObstacle mObstacle;

    private void Awake()
    {
        mNavAgent = GetComponent<NavMeshAgent>();

        mLogger = Prolog.AttachLogger(gameObject);

        // The inspector flags are copied only here, so changing them later has no effect on the
        // agent.
        mNavAgent.updateRotation = updateRotation;
        mNavAgent.updatePosition = updatePosition;
    }

    private void Start()
    {
        // Only the presence of a Commandable component decides between the zombie and the human
        // walkable mask.
        var isZombie = GetComponent<Commandable>();

        if (isZombie != null)
            mNavAgent.walkableMask = PlayerManager.Instance.GetZombieWalkableMask();
        else
            mNavAgent.walkableMask = PlayerManager.Instance.GetHumanWalkableMask();

        mNavAgent.enabled = true;
        SetFollowPrecision(defaultFollowPrecision);
        SetMoveType(moveType);
    }

    /// <summary>
    /// Only Walk uses walkSpeed; every other type, including Teleport and NoMoveRequired, sets
    /// runSpeed. Example: from Walk, Teleport saves Walk, then TickAction's SetMoveType(Walk)
    /// leaves the saved type alone and restores walkSpeed.
    /// </summary>
    public void SetMoveType(MoveType moveType)
    {
        // A NoMoveRequired or Teleport current type and an incoming Teleport leave the saved type
        // alone, so TickAction can restore the type in force before the one-shot request.
        if (this.moveType != NavBehavior.MoveType.NoMoveRequired &&
            this.moveType != NavBehavior.MoveType.Teleport &&
            moveType != NavBehavior.MoveType.Teleport)
            mLastMoveType = this.moveType;

        this.moveType = moveType;

        if (moveType == NavBehavior.MoveType.Walk)
            mNavAgent.speed = walkSpeed;
        else
            mNavAgent.speed = runSpeed;
    }

    public bool IsReady()
    {
        return mIsActive;
    }
    public bool Failed {
        get {
            return mFailed;
        }
    }

    public BehaveResult TickAction(Tree sender)
    {
        // The one-shot types finish in a single tick: the transform is moved directly for
        // Teleport, the previous type is restored, and EndPath clears agent state only if a path
        // was active.
        if (moveType == NavBehavior.MoveType.Teleport) {
            mLogger.Fine("Teleporting to " + mTargetDestination);
            transform.position = mTargetDestination;

            SetMoveType(mLastMoveType);
            EndPath();
            return BehaveResult.Success;
        }
        if (moveType == NavBehavior.MoveType.NoMoveRequired) {
            mLogger.Fine("NoMoveRequired, success");
            SetMoveType(mLastMoveType);
            EndPath();
            return BehaveResult.Success;
        }
        return FollowPath(sender);
    }

    public void SetNavPriority(NavPriority priority)
    {
        mNavAgent.avoidancePriority = (int)priority;
    }

    private bool Reroute(Vector3 position)
    {
        return Reroute(transform.position, position);
    }

    /// <summary>
    /// Uses the agent's current walkable mask and accepts partial paths as well as complete ones.
    /// </summary>
    private bool Reroute(Vector3 start, Vector3 destination)
    {
       var path = new NavMeshPath();

        if (NavMesh.CalculatePath(start, destination, WalkableMask, path) &&
            path.status != NavMeshPathStatus.PathInvalid) {
            var lastCorner = path.corners[path.corners.Length -1];
            var deltaDest = new Vector2(lastCorner.x - destination.x, lastCorner.z - destination.z);

            // Recomputed on every reroute, so a precision change from SetFollowPrecision reaches
            // arrival checks only from this point on.
            mEffectiveStoppingDistance = mStoppingDistance + 0.05f;

            // Measures to where the computed path ends, which for a partial path can fall short of
            // the requested destination. Within the effective distance the agent is marked active
            // without being given the path.
            var delta = lastCorner - start;
            if (path.corners.Length == 0 ||
                delta.magnitude <= mEffectiveStoppingDistance) {
                mLogger.Debug("Already at destination!");
                mIsActive = true;
                return true;
            }

            // Each new route puts the agent back at the Idle avoidance priority.
            SetNavPriority(NavPriority.Idle);

            // A refused SetPath is only logged, and the method still resumes the agent and returns
            // true. A single-corner path that leaves the agent without a path returns true without
            // changing mIsActive.
            if (mNavAgent.SetPath(path)) {
                if (!mNavAgent.hasPath) {
                    if (path.corners.Length == 1)
                        return true;
                    mLogger.Error("CalculatedPath but agent reports no path");
                    return false;
                }
            } else {
                mLogger.Debug("CalculatedPath but couldn't assign to agent");
            }

            Resume();

            mLogger.Fine("Reroute, status=" + mNavAgent.pathStatus + " " + path.status
                + " distanceRemaining: " + mNavAgent.remainingDistance
                + "/" + mStoppingDistance + "(" + mEffectiveStoppingDistance + " effective)");
            mIsActive = true;
            return true;
        }

        mLogger.Debug("Reroute failed. PathStatus=" + path.status);
        // Fail ends any active path first and only then sets the failed flag, because EndPath
        // clears it.
        Fail();
        return false;
    }

    //
    // Sometimes when we're path finding we hit a wall. AltRoute tries to perturb the path so we don't run into that wall again.
    //
    public bool AltRoute()
    {
        // Needs at least two corners to get a travel direction, and drops the follow target so
        // FollowPath stops re-aiming at it. The new goal is the first corner shifted sideways by a
        // random amount in [-3, 3] and backed off 0.2 along the travel direction. For direction
        // (1,0,0) and shift 2, that is corners[0] minus (0.2, 0, 2).
        if (!mNavAgent.hasPath || mNavAgent.path.corners.Length < 2)
            return false;

        mFollowTransform = null;

        float shift = UnityEngine.Random.Range(-3.0f, 3.0f);
        var direction = (mNavAgent.path.corners[1] - mNavAgent.path.corners[0]).normalized;
        return Reroute(mNavAgent.path.corners[0] - new Vector3(-direction.z, direction.y, direction.x) * shift - direction * 0.2f);
    }

    /// <summary>
    /// Checks run in order. A pending path is InProgress, and a remaining distance below the
    /// effective stopping distance is Arrived. A stall of more than four ticks with any collider
    /// within one unit ahead is FailedInRange or FailedOutOfRange, depending on acceptanceRadius. A
    /// lost path is FailedOutOfRange.
    /// </summary>
    public NavBehavior.PathResult GetPathStatus()
    {
        var transform = this.transform;
        var position = transform.position;
        var forward = transform.forward;

        if (mNavAgent.pathPending)
            return NavBehavior.PathResult.InProgress;

        var distanceRemaining = mNavAgent.remainingDistance;
        var stoppingDistance = mEffectiveStoppingDistance;

        if (distanceRemaining < stoppingDistance) {
            mLogger.Debug("Arrived with " + distanceRemaining + " remaining (stoppingDistance=" + stoppingDistance + ")");
            return PathResult.Arrived;
        }

        // If we've stalled long enough and there's something in our path ahead, give up
        if (mStalledTicks > 4 && Physics.Raycast(position, forward, 1.0f)) {
            if (mNavAgent.remainingDistance <= acceptanceRadius) {
                mLogger.Debug("Stopped, failed in range with " + mNavAgent.remainingDistance + " remaining.");
                return PathResult.FailedInRange;
            }

            mLogger.Debug("Path obstructed while stalled, ending path");
            return PathResult.FailedOutOfRange;
        }

        if (!mNavAgent.hasPath && !mNavAgent.pathPending)
            return PathResult.FailedOutOfRange;

        return PathResult.InProgress;
    }

    /// <summary>
    /// Only stores the value; arrival checks pick it up at the next Reroute.
    /// </summary>
    public void SetFollowPrecision(float precision)
    {
        mStoppingDistance = precision;
    }

    public void ResetFollowPrecision()
    {
        SetFollowPrecision(defaultFollowPrecision);
    }

    public void PausePath()
    {
        // Halts the agent without ending the path; mIsActive stays set, so Resume can continue it.
        if (mNavAgent.hasPath)
            mNavAgent.Stop(false);
    }

    public void EndPath()
    {
        // Does nothing when no path is active, which also leaves mFailed untouched.
        if (mIsActive) {
            mIsActive = false;
            mFailed = false;

            mFollowTransform = null;
            mNavAgent.ResetPath();
            mNavAgent.Stop();
        }
    }

    public void Resume()
    {
        // Clearing the stall counter gives the resumed agent a fresh allowance; the walk or run
        // animation restarts only if the agent has a path.
        mNavAgent.Resume();
        mStalledTicks = 0;

        if (mNavAgent.hasPath) {
            Animate();
        }
        else
            mLogger.Debug("NavBehavior resumed but has no path");
    }

    public bool MoveToPosition(Vector3 position)
    {
        mFollowTransform = null;
        return Reroute(position);
    }


    public bool FollowTarget(Transform target)
    {
        mFollowTransform = target;
        return Reroute(target.position);
    }

    public void Teleport(Vector3 position)
    {
        // Only queues the jump; the position changes on the next TickAction.
        mTargetDestination = position;
        SetMoveType(MoveType.Teleport);
    }

    public void NoMoveRequired()
    {
        SetMoveType(MoveType.NoMoveRequired);
    }

    private void Animate()
    {
        var anim = GetComponent<ZombieAnimationSynchronizer>();

        if (anim != null) {
            // Any move type other than Walk plays the run animation.
            if(moveType == MoveType.Walk)
                anim.PlayWalk();
            else
                anim.PlayRun();
        }
    }

    private void Fail()
    {
        EndPath();
        mFailed = true;
    }

    /// <summary>
    /// Checks reachability without touching the agent; partial paths count unless mustBeComplete is
    /// set.
    /// </summary>
    public bool CanFindPath(Vector3 destination, bool mustBeComplete)
    {
        var path = new NavMeshPath();

        if (NavMesh.CalculatePath(transform.position, destination, WalkableMask, path) &&
            path.status != NavMeshPathStatus.PathInvalid) {
            if (mustBeComplete && path.status == NavMeshPathStatus.PathPartial)
                return false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs one tick of an active move. Arrival or an in-range failure ends with Success, but with
    /// a follow target the path is first recomputed toward it and checked again. An out-of-range
    /// result or a lost path fails. Afterwards the follow target is tracked and stalls are counted,
    /// and the tree gets Running until one of these ends the move.
    /// </summary>
    BehaveResult FollowPath(Tree sender)
    {
        if (!mIsActive) {
            mLogger.Debug(" NavBehavior: not active, stopping");
            EndPath();
            return BehaveResult.Failure;
        }

        var status = GetPathStatus();

        if (status == PathResult.Arrived || status == PathResult.FailedInRange) {
            if (mFollowTransform != null) {
                if (!Reroute(mFollowTransform.position)) {
                    mLogger.Warn("Path failed to reroute to target transform on arrival");
                    Fail();
                    return BehaveResult.Failure;
                }

                status = GetPathStatus();

                if (status != NavBehavior.PathResult.Arrived && status != NavBehavior.PathResult.FailedInRange)
                    mLogger.Debug(" Path rechecked and not yet completed");
            }

            if (status == NavBehavior.PathResult.Arrived || status == NavBehavior.PathResult.FailedInRange) {
                mLogger.Debug(" NavBehavior: Path complete");
                EndPath();
                return BehaveResult.Success;
            }
        }
        else if (status == NavBehavior.PathResult.FailedOutOfRange) {
            mLogger.Debug(" path complete without reaching destination.");
            Fail();
            return BehaveResult.Failure;
        }

        if (mFollowTransform != null) {
            // Reroutes only while more than 0.25 remains and the target has drifted more than 0.25
            // from the agent's destination, since 0.5 * 0.5 * 0.25 = 0.0625 is that distance
            // squared.
            float sqrDist = Vector3.SqrMagnitude(mFollowTransform.position - mNavAgent.destination);
            if (mNavAgent.remainingDistance > 0.25f  &&
                sqrDist > 0.5f * 0.5f * 0.25f &&
                !Reroute(mFollowTransform.position)) {
                mLogger.Warn("Path failed to reroute to target transform");
                Fail();
                return BehaveResult.Failure;
            }
        }

        if (mNavAgent.pathStatus == NavMeshPathStatus.PathInvalid) {
            mLogger.Warn("NavBehavior: No Path to follow. Action failed");
            Fail();
            return BehaveResult.Failure;
        } else {
            // The stall threshold scales with speed: at runSpeed 3.5 the limit on squared velocity
            // is 0.245, so anything under about 0.49 units per second counts as stalled.
            if (mNavAgent.velocity.sqrMagnitude < 0.07f * mNavAgent.speed) {
                mStalledTicks++;

                // At exactly four stalled ticks the idle animation plays once. Past four, the next
                // GetPathStatus may give up on an obstacle ahead, and at twenty-one the move fails
                // outright.
                if (mStalledTicks == 4) {
                    var anim = GetComponent<ZombieAnimationSynchronizer>();

                    if (anim != null) {
                        anim.PlayIdle(true);
                    }
                } else if (mStalledTicks > 20) {
                    mLogger.Debug(" path stalled too long, giving up.");
                    Fail();
                    return BehaveResult.Failure;
                }
            } else if (mStalledTicks > 0) {
                // Movement after a stall brings back the walk or run animation.
                Animate();
                mStalledTicks = 0;
            }
        }

        return BehaveResult.Running;
    }

    public void AddLayerToWalkableMaskForNavAgent(int layerMask)
    {
        // OR adds layers and AND with the complement removes them; both affect every later path
        // calculation, since WalkableMask reads the agent's mask.
        mNavAgent.walkableMask |= layerMask;
    }

    public void SubtractLayerFromWalkableMaskForNavAgent(int layerMask)
    {
        mNavAgent.walkableMask &= ~layerMask;
    }

    public int WalkableMask {
        get {
            return mNavAgent.walkableMask;
        }
    }
}
