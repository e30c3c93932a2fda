/*
 * Drives Unity Animation playback on whichever LOD model the SimpleLOD component reports as
 * current, mapping a BaseAnimationState to a clip. Public Play methods route through
 * SetAnimationState, which filters spawn, repeat and death transitions. UpdateAnimation then picks
 * a clip from the matching inspector list or a named default, and plays it or cross-fades to it.
 * FixedUpdate records the active clip's time in mLastClipTime, and once no state is enabled it
 * ends the animation; a finished death is handed to the ragdoll. Pausing and LOD switches rely on
 * that saved time: EnableAnimation stops or resumes, and PlayItAgainSam replays the clip on the
 * current model at that time.
 */
#define LOG_ERROR
#define LOG_WARN
#define LOG_FINE

using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Monobehaviour to keep animation in sync on zombie shells.
 */
public class ZombieAnimationSynchronizer : MonoBehaviour
{
	/// <summary>
	/// Selects which clip list UpdateAnimation draws from. None stops playback, and Custom plays
	/// the clip named by the last successful PlayCustom.
	/// </summary>
	public enum BaseAnimationState
	{
		None,
		Idle,
		IdleCombat,
		Run,
		Walk,
		Melee,
		Feast,
		Lunge,
		Ranged,
		Reload,
		SpawnFront,
		SpawnBack,
		SpawnSide,
		Spawn,
		Mutate,
		Stun,
		Cower,
		TakeInterest,
		Death,
		Custom,
		Agony,
		PoisonStun
	}
	
	/// <summary>
	/// Inspector-assigned clip pools, one per state. UpdateAnimation picks a random entry; for an
	/// empty or null list it falls back to a named default for some states and logs a warning for
	/// the rest.
	/// </summary>
	public List<AnimationClip> idleAnimations;
	public List<AnimationClip> idleCombatAnimations;
	public List<AnimationClip> runAnimations;
	public List<AnimationClip> walkAnimations;
	public List<AnimationClip> meleeAnimations;
	public List<AnimationClip> rangedAnimations;
	public List<AnimationClip> reloadAnimations;
	public List<AnimationClip> deathAnimations;
	public List<AnimationClip> spawnAnimations;
	public List<AnimationClip> mutateAnimations;
	public List<AnimationClip> cowerAnimations;
	public List<AnimationClip> takeInterestAnimations;
	public List<AnimationClip> stunAnimations;
	public List<AnimationClip> poisonStunAnimations;
	public List<AnimationClip> agonyAnimations;
    public List<AnimationClip> feastAnimations;
    /// <summary>
    /// The Lunge state uses this single clip directly, with no random pick and no default.
    /// </summary>
    public AnimationClip lungeAnimation;

    /// <summary>
    /// Built in Awake from spawnAnimations by lower-cased name: front, then back, then side are
    /// checked in that order. A clip matching several words lands only in the first list, and a
    /// clip matching none is in no list.
    /// </summary>
    private List<AnimationClip> spawnFrontAnimations;
    private List<AnimationClip> spawnBackAnimations;
    private List<AnimationClip> spawnSideAnimations;
	
	public bool disableAnimationEvents = false;
	
	/// <summary>
	/// Bit flags for UpdateAnimation. Blend cross-fades instead of playing outright, Rewind
	/// restarts the clip from its start, and the two may be combined.
	/// </summary>
	[Flags]
	public enum BlendFlags
	{
		None = 0,
		Blend = 1,
		Rewind = 2
	}

	/// <summary>
	/// pause is the public request that FixedUpdate polls. wasPaused holds the last request
	/// applied, and isPaused is the state EnableAnimation actually set, which LOD changes also
	/// read.
	/// </summary>
	public bool pause = false;
	private bool wasPaused = false;
	private bool isPaused = false;


	/* -------------------------------------------------------------
		Private Members 
	   ------------------------------------------------------------- */
	PL.Prolog mLogger;
	/// <summary>
	/// Clip name for the Custom state, looked up on the current model each time that state is
	/// applied.
	/// </summary>
	string mCurrentAnimationName;
    SimpleLOD componentLOD;
	/// <summary>
	/// Current logical state; SetAnimationState compares against it to skip repeated requests.
	/// </summary>
	BaseAnimationState baseState;
	/// <summary>
	/// Clip last started by UpdateAnimation. Null means nothing is playing, which makes FixedUpdate
	/// and EnableAnimation return early.
	/// </summary>
	AnimationClip mActiveClip;
	/// <summary>
	/// Playback time of mActiveClip, sampled every fixed step and restored after pauses or LOD
	/// switches.
	/// </summary>
	float mLastClipTime;
	/// <summary>
	/// True between a successful UpdateAnimation and ProcessAnimDone, so completion is handled once
	/// per started clip.
	/// </summary>
	bool mAnimating;
	/// <summary>
	/// Set when the Death state is applied; while set, SetAnimationState refuses any state other
	/// than Death until DoneDeath clears it.
	/// </summary>
	bool mDoingDeath;
	/// <summary>
	/// True for a fixed step in which the clip's time has reached its length.
	/// </summary>
	bool isLastFrame;


	public GameObject ActiveLOD
	{
		get
		{
            return componentLOD.GetCurrentLODModel();
		}
	}


	/// <summary>
	/// Subscribes to LOD changes so a newly shown model takes on the current paused or playing
	/// state, then splits the spawn pools. spawnAnimations must be assigned by then, since the loop
	/// in InitSpawnAnims iterates it directly.
	/// </summary>
	private void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
        componentLOD = gameObject.GetComponent<SimpleLOD>();
        componentLOD.LodChanged += OnLodChanged;

		InitSpawnAnims();
	}
		
	/// <summary>
	/// Reapplies the pause state to the new model: true replays the clip at the saved time, while
	/// false stops it without overwriting that time.
	/// </summary>
	private void OnLodChanged(SimpleLOD lod) {
		EnableAnimation(!isPaused);
	}

	/* -------------------------------------------------------------
		MonoBehavior messages 
	   ------------------------------------------------------------- */
	private void FixedUpdate()
	{
		isLastFrame = false;    // clear the flag first

		if (mActiveClip == null)
		{
			return; // no need to process.
		}

		// A change to the public pause field is applied once, on the first fixed step after it
		// changes, and only while a clip is active.
		if (pause != wasPaused) {
			EnableAnimation(!pause);
			wasPaused = pause;
		}

		if (isPaused) {
			return;
		}

        GameObject currentLOD = componentLOD.GetCurrentLODModel();

		// Check to see if this animation has finished.
		// We have not handled animation for the other LODs, so we don't need to do anything when lod is off.
        if (currentLOD != null && componentLOD.EnableLOD)
		{
            // Indexing by clip name gives null if this model has no state of that name.
            AnimationState state = currentLOD.animation[mActiveClip.name];
            if (state != null) // Just to be safe, prevent bad ref
            {
                mLastClipTime = state.time;
                // Reaching the clip length marks the last frame; for example, time 2.0 with length
                // 2.0 sets isLastFrame.
                if (mLastClipTime >= state.length)
                {
                    isLastFrame = true;
                }
            }
			// With no enabled state left, the clip has ended or was stopped, so completion
			// handling runs.
			if (!IsAnimPlaying(currentLOD.animation))
			{
				ProcessAnimDone();
			}
		}
	}

	/// <summary>
	/// Reports isPlaying of the current model's Animation; unlike IsAnimPlaying, it does not
	/// inspect individual states.
	/// </summary>
	public bool IsAnimating()
	{
        Animation animation = componentLOD.GetCurrentLODModel().animation;
		return animation.isPlaying;
	}
	
	/// <summary>
	/// Returns true as soon as any state on the component is enabled, and false when none is.
	/// </summary>
	private bool IsAnimPlaying(Animation animation)
	{
		bool isPlaying = false;
		foreach (AnimationState state in animation)
		{
			if (state.enabled)
			{
				isPlaying = true;
				break;
			}
		}
		return isPlaying;
	}
	
	/// <summary>
	/// mAnimating makes this run once per started clip. Only Death has follow-up work, which is
	/// switching to the ragdoll.
	/// </summary>
	private void ProcessAnimDone()
	{
		if (mAnimating == false)
		{
			return;
		}

		switch (baseState)
		{
		case BaseAnimationState.Death:
			DoneDeath();
			break;
		}

		mAnimating = false;
	}

	/// <summary>
	/// Reapplies the current state with blending; because blending turns off reuse of the active
	/// clip, a fresh random clip is picked.
	/// </summary>
	public void StartReceivingAnimation()
	{
		UpdateAnimation(BlendFlags.Blend);
	}
	
    /// <summary>
    /// Clears state without touching playback, so the next SetAnimationState passes the repeat
    /// check even for the previous state.
    /// </summary>
    public void ResetState()
    {
        baseState = BaseAnimationState.None;
        mActiveClip = null;
    }
	

	/* -------------------------------------------------------------
		Animation control 
	   ------------------------------------------------------------- */
	void UpdateAnimation(BlendFlags blendFlags)
	{
        UpdateAnimation(componentLOD.GetCurrentLODModel(), blendFlags);
	}


	/// <summary>
	/// Returns null for a null or empty list. With useActive, it keeps mActiveClip if that clip
	/// belongs to the list, so a hard replay stays on the same clip. Otherwise it picks uniformly;
	/// Random.Range with int bounds excludes the upper bound, so Count 3 yields index 0, 1 or 2.
	/// </summary>
	private AnimationClip SelectClip(List<AnimationClip> clips, bool useActive)
	{
		if ((null != clips) && (clips.Count > 0))
		{
			if (useActive && (mActiveClip != null) && clips.Contains(mActiveClip))
			{
				return mActiveClip;
			}
			else
			{
				return clips[UnityEngine.Random.Range(0, clips.Count)];
			}
		}
		return null;
	}

	void UpdateAnimation(GameObject model, BlendFlags blendFlags) 
	{
		if (model == null)
		{
			mLogger.Warn("ZombieAnimationSynchronizer: UpdateAnimation: ERROR: No current LOD model set");
			return;
		}

		AnimationClip clip = null;
		
		// Each pool lookup passes !doBlend as useActive: a hard play keeps a fitting current clip,
		// while a blend rerolls.
		bool doBlend = (blendFlags & BlendFlags.Blend) != 0;
		switch (baseState) 
		{
		case BaseAnimationState.Idle:
			clip = SelectClip(idleAnimations, !doBlend);
			if (null == clip)
			{
				clip = model.animation.GetClip("alert_01_unity"); // default 
			}
			break;
		case BaseAnimationState.IdleCombat:
			clip = SelectClip(idleCombatAnimations, !doBlend);
			if (null == clip)
			{
				// If there are no IdleCombat animations, return to an Idle animation.
				clip = SelectClip(idleAnimations, !doBlend);
				if (null == clip)
				{
					clip = model.animation.GetClip("alert_01_unity"); // default 
				}
			}
			break;
		case BaseAnimationState.Run:
			clip = SelectClip(runAnimations, !doBlend);
			if (null == clip)
			{
				clip = model.animation.GetClip("run_noZ_slow_unity"); // default 
			}
			break;
		// Walk shares Run's default clip when no walk clips are set.
		case BaseAnimationState.Walk:
			clip = SelectClip(walkAnimations, !doBlend);
			if (null == clip)
			{
				clip = model.animation.GetClip("run_noZ_slow_unity"); // default 
			}
			break;
		case BaseAnimationState.Melee:
			clip = SelectClip(meleeAnimations, !doBlend);
			if (null == clip)
			{
				clip = model.animation.GetClip("attack_swipe_medium_unity"); // default 
			}
			break;
            // Feast, Reload, the spawn variants, Mutate, Cower, TakeInterest, Stun, PoisonStun and
            // Agony have no default, so an empty pool ends in the clip-not-found warning.
            case BaseAnimationState.Feast:
            clip = SelectClip(feastAnimations, !doBlend);
            break;
            case BaseAnimationState.Lunge:
            clip = lungeAnimation;
            break;
		case BaseAnimationState.Ranged:
			clip = SelectClip(rangedAnimations, !doBlend);
            if (null == clip)
            {
                clip = model.animation.GetClip("attack_ranged_01_unity"); // default 
            }
			break;
		case BaseAnimationState.Reload:
			clip = SelectClip(reloadAnimations, !doBlend);
			break;
		case BaseAnimationState.Spawn:
			clip = SelectClip(spawnAnimations, !doBlend);
			break;
		case BaseAnimationState.SpawnFront:
			clip = SelectClip(spawnFrontAnimations, !doBlend);
			break;
		case BaseAnimationState.SpawnBack:
			clip = SelectClip(spawnBackAnimations, !doBlend);
			break;
		case BaseAnimationState.SpawnSide:
			clip = SelectClip(spawnSideAnimations, !doBlend);
			break;
		case BaseAnimationState.Mutate:
			clip = SelectClip(mutateAnimations, !doBlend);
			break;
		case BaseAnimationState.Cower:
			clip = SelectClip(cowerAnimations, !doBlend);
			break;
		case BaseAnimationState.TakeInterest:
			clip = SelectClip(takeInterestAnimations, !doBlend);
			break;
		case BaseAnimationState.Stun:
			clip = SelectClip(stunAnimations, !doBlend);
			break;
		case BaseAnimationState.PoisonStun:
			clip = SelectClip(poisonStunAnimations, !doBlend);
			break;
		// mDoingDeath is set here, before the clip check below, and only DoneDeath clears it.
		case BaseAnimationState.Death:
			clip = SelectClip(deathAnimations, !doBlend);
            if (null == clip)
            {
                clip = model.animation.GetClip("die_backward01_unity"); //default 
            }
			mDoingDeath = true;
			break;
		// Custom looks the stored name up on this model instead of drawing from a pool.
		case BaseAnimationState.Custom:
			clip = model.animation.GetClip(mCurrentAnimationName);
			break;
		case BaseAnimationState.Agony:
			clip = SelectClip(agonyAnimations, !doBlend);
			break;
		// None stops all playback and clears the active clip. If nothing is active, it falls
		// through with clip null and logs the not-found warning.
		case BaseAnimationState.None:
			if (mActiveClip != null)
			{
				model.animation.Stop();
				mAnimating = false;
				mActiveClip = null;
				return;
			}
			break;
		default:
			mLogger.Warn("UpdateAnimation ignored.");
			return;
		}
		
		if (clip == null)
		{
			mLogger.Warn(gameObject + " Clip not found for animationState: " + baseState);
		}
		else
		{
			// Blend with Rewind plays outright and restarts instead of cross-fading. Without
			// Blend, Rewind restarts the clip after the hard play.
			bool shouldRewind = (blendFlags & BlendFlags.Rewind) != 0;
			if (doBlend)
			{
				if (shouldRewind)
				{
					mLogger.Finer("BlendAnimation, Rewind: " + clip.name + " " + gameObject.name);
					model.animation.Play(clip.name);
					model.animation.Rewind();
				}
				else
				{
					mLogger.Finer("BlendAnimation: " + clip.name + " " + gameObject.name);
					model.animation.CrossFade(clip.name);
				}
			}
			else
			{
				mLogger.Finer("PlayAnimation: " + clip.name + " " + gameObject.name);
				model.animation.Play(clip.name);
				if (shouldRewind)
				{
					mLogger.Finer("Rewind");
					model.animation.Rewind();
				}
			}
			// The active clip and flag change only on success, so a missing clip leaves the
			// previous clip recorded.
			mActiveClip = clip;
			mAnimating = true;
		}
	}

	/// <summary>
	/// Returns false when no model is shown, so SetAnimationState then treats even a repeated state
	/// as new.
	/// </summary>
	bool isBaseAnimState(BaseAnimationState state, GameObject currentLOD)
	{
		if (null == currentLOD)
		{
			return false;
		}
		
		return (baseState == state);
	}
	
	/// <summary>
	/// Parses a state sent as text and applies it with blending, skipping the spawn, repeat and
	/// death checks in SetAnimationState. Enum.Parse throws for a name that matches no member.
	/// </summary>
	public void RemoteStateUpdate(string message) {
		BaseAnimationState state = (BaseAnimationState)BaseAnimationState.Parse(typeof(BaseAnimationState), message);
		baseState = state;
		UpdateAnimation(BlendFlags.Blend);
	}

	public void SetAnimationState(BaseAnimationState state, bool blend)
	{
		BlendFlags blendFlags = blend ? BlendFlags.Blend : BlendFlags.None;
		SetAnimationState(state, blendFlags);
	}
	
	/// <summary>
	/// Non-spawn states are refused while the CombatAgent reports spawning. Custom always passes
	/// the repeat check so that a new custom name takes effect. During a death, only Death itself
	/// can be applied.
	/// </summary>
	private void SetAnimationState(BaseAnimationState state, BlendFlags blendFlags)
	{
		bool isSpawnState = state == BaseAnimationState.SpawnBack || state == BaseAnimationState.SpawnFront || state == BaseAnimationState.SpawnSide || state == BaseAnimationState.Spawn;
		if (!isSpawnState && GetComponent<CombatAgent>().IsSpawning())
		{
			mLogger.Error("Leaving spawn state early!");
			return;
		}
		// ensure idempotence!
		if (state == BaseAnimationState.Custom || !isBaseAnimState(state, componentLOD.GetCurrentLODModel()))
		{		
			if (mDoingDeath && state != BaseAnimationState.Death)
			{
				mLogger.Warn("Even in death, trying to change anim to " + state + " for " + gameObject.name);
				return;
			}
			baseState = state;
			UpdateAnimation(blendFlags);
		}
	}

	/// <summary>
	/// Rotates the forward axis by the hip orientation and tests its vertical part. An absolute
	/// value under 0.25, such as y 0.1, picks SpawnSide. Otherwise positive y picks SpawnBack and
	/// negative y picks SpawnFront, so 0.9 gives SpawnBack and -0.9 gives SpawnFront.
	/// </summary>
	private static BaseAnimationState PickSpawnAnimation(Quaternion hipOrientation)
	{
		// Determine whether spawning zombie is closer to his front or back dir, and pick an animation accordingly.
		Vector3 testVec = hipOrientation * Vector3.forward;
		if (Mathf.Abs(testVec.y) < 0.25)
		{
			return BaseAnimationState.SpawnSide;
		}
		else
		{
			return (testVec.y > 0f) ? BaseAnimationState.SpawnBack : BaseAnimationState.SpawnFront;
		}
	}

	/// <summary>
	/// True for side and back spawns and false for front. PickSpawnAnimation returns only those
	/// three, so the final return is never reached.
	/// </summary>
	public static bool ShouldFlipSpawnDir(Quaternion hipOrientation)
	{
		BaseAnimationState spawnType = PickSpawnAnimation(hipOrientation);
		switch (spawnType)
		{
		case BaseAnimationState.SpawnFront:
			return false;
		case BaseAnimationState.SpawnSide:
		case BaseAnimationState.SpawnBack:
			return true;
		}
		
		return false;
	}


	/* -------------------------------------------------------------
		Public interface 
	   ------------------------------------------------------------- */
	public void FreezeAnimation()
	{
		// Setting None stops playback and clears the active clip, unless a spawn or death guard in
		// SetAnimationState refuses it.
		SetAnimationState(BaseAnimationState.None, false);
	}

	public void PlayIdle(bool blend)
	{
		SetAnimationState(BaseAnimationState.Idle, blend);
	}

	public void PlayIdleCombat()
	{
		SetAnimationState(BaseAnimationState.IdleCombat, true);
	}

	public void PlayRun()
	{
		SetAnimationState(BaseAnimationState.Run, true);
	}

	public void PlayWalk()
	{
		SetAnimationState(BaseAnimationState.Walk, true);
	}

	public void PlayMelee()
	{
		SetAnimationState(BaseAnimationState.Melee, true);
	}

	/// <summary>
	/// Oneshot.
	/// </summary>
	public void PlayRanged()
	{
		SetAnimationState(BaseAnimationState.Ranged, true);
	}

	/// <summary>
	/// Oneshot.
	/// </summary>
	public void PlayRanged(BlendFlags flags)
	{
		SetAnimationState(BaseAnimationState.Ranged, flags);
	}

	public void PlayReload()
	{
		SetAnimationState(BaseAnimationState.Reload, true);
	}

	public void PlayDeath()
	{
		SetAnimationState(BaseAnimationState.Death, true);
	}

	public void PlayAgony()
	{
		SetAnimationState(BaseAnimationState.Agony, true);
	}

	public void PlaySpawn()
	{
		SetAnimationState(BaseAnimationState.Spawn, false);	// don't blend, just set state
	}

	/// <summary>
	/// With useOrientation false this matches PlaySpawn(). The hard play keeps the current clip if
	/// it already belongs to the chosen pool.
	/// </summary>
	public void PlaySpawn(bool useOrientation, Quaternion hipOrientation)
	{
		BaseAnimationState spawnType = useOrientation ? PickSpawnAnimation(hipOrientation) : BaseAnimationState.Spawn;
		mLogger.Debug("Selected spawn anim: " + spawnType);
		SetAnimationState(spawnType, false);	// don't blend, just set state
	}

	public void PlayMutate()
	{
		SetAnimationState(BaseAnimationState.Mutate, true);
	}

	public void PlayCower()
	{
		SetAnimationState(BaseAnimationState.Cower, true);
	}

	public void PlayStun(BlendFlags blendFlags)
	{
		SetAnimationState(BaseAnimationState.Stun, blendFlags);
	}

	public void PlayPoisonStun(BlendFlags blendFlags)
	{
		SetAnimationState(BaseAnimationState.PoisonStun, blendFlags);
	}

	public void PlayTakeInterest()
	{
		SetAnimationState(BaseAnimationState.TakeInterest, true);
	}

	/// <summary>
	/// Checks the name on the current model first, so a failed lookup leaves the previous custom
	/// name and state unchanged.
	/// </summary>
	public bool PlayCustom(string animationName)
	{
        AnimationClip clip = componentLOD.GetCurrentLODModel().animation.GetClip(animationName);
		if (null == clip)
		{
			mLogger.Warn(gameObject + " found no animation named " + animationName);
			return false;
		}
		
		
		mCurrentAnimationName = animationName;
		SetAnimationState(BaseAnimationState.Custom, true);

		return true;
	}
	
	/// <summary>
	/// Clearing baseState first defeats the repeat check, so the same state restarts with a
	/// blended, freshly chosen clip. The spawn and death guards still apply.
	/// </summary>
	public void CycleClip()
	{
		BaseAnimationState oldState = baseState;
		
		baseState = BaseAnimationState.None;
		SetAnimationState(oldState, true);
	}
	
	/// <summary>
	/// Reapplies the current state on the current model. With useSameTime, it seeks the new clip to
	/// mLastClipTime, which is how pauses and LOD switches resume mid-clip. Without blend,
	/// SelectClip keeps the active clip when it is in the state's pool.
	/// </summary>
	public void PlayItAgainSam(bool blend, bool useSameTime)
	{
		BlendFlags flags = blend ? BlendFlags.Blend : BlendFlags.None;
		UpdateAnimation(flags);
		if (useSameTime && (null != mActiveClip))
		{
            GameObject currentLOD = componentLOD.GetCurrentLODModel();
			if (null != currentLOD)
			{
				AnimationState animState = currentLOD.animation[mActiveClip.name];
				if (null != animState)
				{
					mLogger.Finer("LOD switch: got anim state, setting t=" + mLastClipTime);
					animState.time = mLastClipTime;
				}
			}
		}
	}
	
	/// <summary>
	/// isPaused is updated before the null check, so the request is remembered even when no clip is
	/// active. Resuming restores time and speed and replays through PlayItAgainSam; pausing zeroes
	/// the speed and stops the model.
	/// </summary>
	public void EnableAnimation(bool enable)
	{
		bool alreadyPaused = isPaused;
		isPaused = !enable;
		
		if (mActiveClip == null)
		{
			mLogger.Warn("EnableAnimation: active clip is null.");
			return;
		}

        GameObject currentLOD = componentLOD.GetCurrentLODModel();
        AnimationState animState = currentLOD.animation[mActiveClip.name];
		if (null != animState)
		{
			if (enable)
			{
				// enable the animation
				animState.time = mLastClipTime;
				animState.speed = 1f;
				PlayItAgainSam(false, true);
			}
			else
			{
				// disable the animation
				animState.speed = 0f;
				// Time is saved before Stop so resuming picks up where it left off. A model
				// disabled while already paused (a new LOD) keeps the time saved at the pause.
				if (!alreadyPaused)
					mLastClipTime = animState.time;
				currentLOD.animation.Stop();
			}
		}
	}

	/// <summary>
	/// Samples the current model, then wraps every transform under its hip bone in a Pose, in
	/// GetComponentsInChildren order.
	/// </summary>
	public Pose[] GetPoses()
	{
		Transform[] transforms = GetTransforms();
		Pose[] poses = new Pose[transforms.Length];
		for (int xfIdx = 0; xfIdx < transforms.Length; ++xfIdx)
		{
			poses[xfIdx] = new Pose(transforms[xfIdx]);
		}
		return poses;
	}
	
	/// <summary>
	/// Walks the transforms and startPoses together and advances the pose index only on a name
	/// match, so both must share the same order. Unmatched transforms are skipped: transforms A, X,
	/// B with startPoses A, B give poses for A and B. If a name is never found, every entry from
	/// there on stays null.
	/// </summary>
	public Pose[] GetPoses(Pose[] startPoses)
	{
		Transform[] transforms = GetTransforms();
		int start = Mathf.Min(transforms.Length, startPoses.Length);
		Pose[] poses = new Pose[start];
		bool debug = transforms.Length != startPoses.Length;
		for (int xfIdx = 0, pIdx = 0; (xfIdx < transforms.Length) && (pIdx < poses.Length); ++xfIdx)
		{
			if (startPoses[pIdx].Name == (transforms[xfIdx]).name)
			{
				poses[pIdx++] = new Pose(transforms[xfIdx]);
			}
		}
		
		return poses;
	}
	
	/// <summary>
	/// Places each transform at the index its name has in the dictionary, so order need not match.
	/// Indices with no matching transform stay null, and every stored index must be below
	/// startPoses.Length.
	/// </summary>
	public Pose[] GetPoses(Pose[] startPoses, Dictionary<string, int> poseDict)
	{
		Transform[] transforms = GetTransforms();
		
		Pose[] poses = new Pose[startPoses.Length];
		int startPoseIdx = 0;
		for (int xfIdx = 0; xfIdx < transforms.Length; ++xfIdx)
		{
			if (poseDict.ContainsKey(transforms[xfIdx].name))
			{
				startPoseIdx = poseDict[transforms[xfIdx].name];
				poses[startPoseIdx] = new Pose(transforms[xfIdx]);
			}
		}
		
		return poses;
	}
	
	/// <summary>
	/// Maps each pose name to its index; Dictionary.Add throws on a duplicate name, so names must
	/// be unique.
	/// </summary>
	public static Dictionary<string, int> GetPoseDictionary(Pose[] poses)
	{
		// Create the dictionary.
		Dictionary<string, int> poseDict = new Dictionary<string, int>();
		for (int poseIdx = 0; poseIdx < poses.Length; ++poseIdx)
		{
			poseDict.Add(poses[poseIdx].Name, poseIdx);
		}
		
		return poseDict;
	}

	/// <summary>
	/// Sample applies the current animation state to the bones before they are read.
	/// </summary>
	public Transform[] GetTransforms()
	{
		GameObject currentLOD = componentLOD.GetCurrentLODModel();
		currentLOD.animation.Sample();
		return GetHipsInChild(currentLOD.transform).gameObject.GetComponentsInChildren<Transform>();
	}

	/// <summary>
	/// Looks for "Hips" directly under the current model, otherwise for "hips" under the "GOAT_" child.
	/// </summary>
	/// <returns>The hips transform.</returns>
	/// <param name="t">T.</param>
	private Transform GetHipsInChild(Transform t)
	{
		Transform foundTransform = componentLOD.GetCurrentLODModel().transform.Find("Hips");
		if (foundTransform == null)
		{
			foundTransform = componentLOD.GetCurrentLODModel().transform.FindChild("GOAT_").FindChild("hips");
		}
		return foundTransform;
	}

	/// <summary>
	/// Keeps only the transforms whose names are in poseDict, in hierarchy order rather than
	/// dictionary index order.
	/// </summary>
	public List<Transform> GetTransforms(Dictionary<string, int> poseDict)
	{
        GameObject currentLOD = componentLOD.GetCurrentLODModel();
		currentLOD.animation.Sample();
		int startCount = poseDict.Count;
		Transform[] xforms = GetHipsInChild(currentLOD.transform).gameObject.GetComponentsInChildren<Transform>();
		List<Transform> realXforms = new List<Transform>(startCount);
		for (int xfIdx = 0; xfIdx < xforms.Length; ++xfIdx)
		{
			if (poseDict.ContainsKey(xforms[xfIdx].name))
			{
				realXforms.Add(xforms[xfIdx]);
			}
		}

		return realXforms;
	}

	/// <summary>
	/// The ragdoll is optional. Either way the death flag is cleared, which lets SetAnimationState
	/// accept other states again.
	/// </summary>
	void DoneDeath()
	{
		RagdollControl ragdoll = GetComponent<RagdollControl>();
		if (ragdoll == null)
		{
			mLogger.Debug("No ragdoll on combat agent.");
		}
		else
		{
			ragdoll.EnableRagdoll(true);
		}
		
		mDoingDeath = false;
	}


	/// <summary>
	/// Clips matching none of the three words can still be reached through the plain Spawn state.
	/// </summary>
	void InitSpawnAnims()
	{
		spawnFrontAnimations = new List<AnimationClip>();
		spawnBackAnimations = new List<AnimationClip>();
		spawnSideAnimations = new List<AnimationClip>();
		foreach (AnimationClip clip in spawnAnimations)
		{
			string name = clip.name.ToLower();
			if (name.Contains("front"))
			{
				spawnFrontAnimations.Add(clip);
			}
			else if (name.Contains("back"))
			{
				spawnBackAnimations.Add(clip);
			}
			else if (name.Contains("side"))
			{
				spawnSideAnimations.Add(clip);
			}
		}
	}

	/// <summary>
	/// True when at least one death clip is assigned; the named default death clip in
	/// UpdateAnimation is not counted.
	/// </summary>
	public bool HasDeathAnim
	{
		get
		{
			return deathAnimations.Count > 0;
		}
	}
}
