/*
 * Runs a chain of scripted steps on a character as two behavior tree actions. Begin picks a step,
 * asking the recruiter when none is set, and returns Running while it waits out a random start
 * delay. It then sends the character there through NavBehavior or queues a teleport. TickAction
 * plays the step's animation, if it has one, and then moves on to the linked next step; at the end
 * of the chain it raises Finished and cancels. Interrupt and Cancel decide whether the component
 * stays enabled.
 */
using PL;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

[RequireComponent(typeof(NavBehavior))]
public class SequenceBehavior : MonoBehaviour {
    public AIRecruiter recruiter;
    public ScriptedSequence scriptedSequence;
    public bool isInterruptible = false;
    public bool restoreAfterInterrupt = false;

    public bool recruitOnComplete;
    public bool recruitOnRestore;

    public bool endInAcceptanceRadius;

    public event System.Action<SequenceBehavior, ScriptedSequence> Finished;

    public enum SequenceState {
        NotStarted,
        Paused,
        Waiting,
        Moving,
        Animating,
        Finished
    }

    private SequenceState mState = SequenceState.NotStarted;
    private ScriptedSequence mLastCompleted;

    public SequenceState State {
        get {
            return mState;
        }
    }

    private Prolog mLogger;
    private float timeToStart;
    private float lastTickTime;

    private void Start()
    {
        mLogger = Prolog.AttachLogger(gameObject);
    }

    public bool IsReady()
    {
        // Ready with a step in hand or a recruiter to ask for one; a disabled component is never
        // ready.
        return enabled && (scriptedSequence != null || recruiter != null);
    }

    public BehaveResult Begin(Tree sender)
    {
        if (scriptedSequence == null && recruiter != null) {
            scriptedSequence = recruiter.AssignSequenceForBehavior(this);

            // recruitOnComplete is turned off first so that Cancel also disables the component.
            // Cancel clears scriptedSequence, so the method then falls through to the no-sequence
            // Failure.
            if (scriptedSequence == mLastCompleted) {
                mLogger.Warn("AIRecruiter reassigned same sequence. Canceling recruitment.");
                recruitOnComplete = false;
                Cancel();
            }

            mLastCompleted = scriptedSequence;
        }

        if (scriptedSequence != null) {
            // The delay is rolled only in NotStarted, so later calls in Waiting keep counting
            // down. Example: minDelay 1 and maxDelay 3 roll 2.0 at time 10; the call at time 12.1
            // brings it to -0.1 and the move starts. With both at zero it starts on the first
            // call.
            if (mState == SequenceState.NotStarted) {
                timeToStart = UnityEngine.Random.Range(scriptedSequence.minDelay, scriptedSequence.maxDelay);
                lastTickTime = Time.time;
                mLogger.Fine("SequenceBehavior: starting in " + timeToStart);
            }

            if (timeToStart > 0.0f) {
                mState = SequenceState.Waiting;
                timeToStart -= Time.time - lastTickTime;
                lastTickTime = Time.time;
                mLogger.Fine("SequenceBehavior: waiting to start " + scriptedSequence.name);
                return BehaveResult.Running;
            }

            mState = SequenceState.Moving;
            mLogger.Debug("SequenceBehavior: starting scriptedSequence " + scriptedSequence.name);

            // A teleport step returns Success at once; NavBehavior performs the jump on its own
            // next TickAction.
            if (scriptedSequence.moveType == NavBehavior.MoveType.Teleport) {
                var nav = GetComponent<NavBehavior>();
                nav.Teleport(scriptedSequence.transform.position);
                return BehaveResult.Success;
            }

            var navBehavior = GetComponent<NavBehavior>();
            // With either end-in-radius flag the whole radius becomes the stopping distance.
            // Otherwise the radius only allows an early stop when the path is blocked.
            if (endInAcceptanceRadius || scriptedSequence.alwaysEndInAcceptanceRadius)
                navBehavior.SetFollowPrecision(scriptedSequence.acceptanceRadius);
            else
                navBehavior.SetFollowPrecision(navBehavior.defaultFollowPrecision);

            // Set for every moving step; TickAction puts it back to defaultAcceptanceRadius.
            navBehavior.acceptanceRadius = scriptedSequence.acceptanceRadius;
            navBehavior.SetMoveType(scriptedSequence.moveType);

            // Success here means the route was started, not that the character has arrived.
            if (navBehavior.MoveToPosition(scriptedSequence.transform.position))
                return BehaveResult.Success;

            return BehaveResult.Failure;
        }

        mLogger.Debug("SequenceBehavior: Begin: No scripted sequence to play - returning false!");
        return BehaveResult.Failure;
    }

    public void Interrupt()
    {
        // With restoreAfterInterrupt the step is kept for a later Begin, or cleared when
        // recruitOnRestore is set so Begin asks the recruiter again. Otherwise the behavior
        // finishes and disables itself.
        mState = SequenceState.Paused;
        if (restoreAfterInterrupt) {
            if (recruitOnRestore) {
                scriptedSequence = null;
            }
        } else {
            mState = SequenceState.Finished;
            enabled = false;
        }
    }

    public void Cancel()
    {
        // The cleared step is remembered in mLastCompleted. The component stays enabled only with
        // a recruiter and recruitOnComplete, so Begin can recruit the next step.
        mState = SequenceState.Finished;
        mLastCompleted = scriptedSequence;
        scriptedSequence = null;

        if (recruiter == null || !recruitOnComplete)
            enabled = false;
    }

    /// <returns>Running to indicate ongoing actions or Success to indicate we're done</returns>
    public BehaveResult TickAction(Tree sender)
    {
        // With no step left, Cancel runs and the action ends with Success.
        if (scriptedSequence == null) {
            mLogger.Debug("Ending SequenceBehavior with Success");
            Cancel();
            return BehaveResult.Success;
        }

        if (!enabled) {
            mLogger.Debug("Disabled.");
            return BehaveResult.Success;
        }

        // A step without a clip completes on the first tick.
        if (scriptedSequence.scriptedAnimation != null) {
            var anim = GetComponent<ZombieAnimationSynchronizer>();

            if (mState != SequenceState.Animating) {
                // If the clip is missing, the animation field on the shared ScriptedSequence is
                // cleared, so every later run of that step skips the animation.
                if (anim.PlayCustom(scriptedSequence.scriptedAnimation.name)) {
                    mState = SequenceState.Animating;
                    mLogger.Debug("scriptedSequence (" + scriptedSequence.name + ") playing animation clip " + scriptedSequence.scriptedAnimation.name);
                } else {
                    mLogger.Error("scriptedSequence (" + scriptedSequence.name + ") couldn't find animation clip " + scriptedSequence.scriptedAnimation.name);
                    scriptedSequence.scriptedAnimation = null;
                }
            }

            if (mState == SequenceState.Animating) {
                if (anim.IsAnimating()) {
                    return BehaveResult.Running;
                }

                // Looping sets the state to Waiting, so the next tick replays the clip and the
                // step never advances.
                if (scriptedSequence.loopSingleAnimation) {
                    mState = SequenceState.Waiting;
                    mLogger.Debug("scriptedSequence: loopSingleAnimation");
                    return BehaveResult.Running;
                }
            }
        }

        var navB = GetComponent<NavBehavior>();
        navB.acceptanceRadius = navB.defaultAcceptanceRadius;

        // The flag flips on each completion of a toggling step, so a second such step flips it
        // back.
        if (scriptedSequence.toggleInterruptible)
            this.isInterruptible = !this.isInterruptible;

        if (scriptedSequence.next != null) {
            mLogger.Debug("scriptedSequence (" + scriptedSequence.name + ") finished");
            scriptedSequence = scriptedSequence.next;

            // NotStarted makes the next Begin roll a fresh delay for the linked step.
            mState = SequenceState.NotStarted;
        } else {
            mLogger.Debug("scriptedSequence (" + scriptedSequence.name + ") finished, no more scripts to run");
            mState = SequenceState.Finished;

            // Finished fires before Cancel clears scriptedSequence, so handlers receive the final
            // step.
            if (Finished != null)
                Finished(this, scriptedSequence);

            Cancel();
        }

        return BehaveResult.Success;
    }
}
