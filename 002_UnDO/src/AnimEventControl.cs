/*
 * Receives animation-event calls on a child object and forwards them to components on its parent.
 * CombatAgent, ZombieAnimationSynchronizer and CharacterAudio are cached in Start, while
 * CombatBehavior, weapons and audio sources are looked up on each call. The synchronizer's
 * disableAnimationEvents flag suppresses the idle-combat, attack and sound-data events. Events
 * that fire before Start has run find the cached references still null.
 */
using UnityEngine;
using UnDO;

/// <summary>
/// Anim event control.
/// Anim events are commands embedded in animation export files.
/// When these files are exported for use by Unity, the engine can trigger the commands at certain frames.
/// </summary>
public class AnimEventControl : MonoBehaviour {

	private CombatAgent mCombatAgent = null;
	private ZombieAnimationSynchronizer mAnim = null;
	private CharacterAudio mSound = null;
	
	private PL.Prolog mLogger;
	
	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}
	
	void Start ()
	{
		if (transform.parent != null) {
			mCombatAgent = transform.parent.GetComponent<CombatAgent>();
			mAnim = transform.parent.GetComponent<ZombieAnimationSynchronizer>();
			mSound = transform.parent.GetComponent<CharacterAudio>();
		}
		if (SoundManager.Instance == null) {
			mLogger.Warn("AnimEventControl: Start: Can't find the SoundManager!");
		}
	}
	
	public void ResetAnimationState(float changeProbability)
	{
		if (mAnim != null) {
			// A probability below epsilon always cycles the clip. Otherwise it cycles when the
			// roll is at or under the probability, so 0.3 cycles about 30% of the time.
			if (changeProbability < Mathf.Epsilon || changeProbability >= Random.value) {
				mAnim.CycleClip();
			}
		}
	}
	
	public void DoPlayIdleCombat()
	{
		if (mCombatAgent != null) {
			if (mCombatAgent.IsInCombat()) {
				if (!mAnim.disableAnimationEvents) {
					mAnim.PlayIdleCombat();
					// Returning to combat idle marks the active weapon's attack as finished.
					BaseWeapon activeWeapon = mCombatAgent.CombatBehavior.GetActiveWeapon();
					if (activeWeapon != null) {
						activeWeapon.CompleteAttack();
					}
				}
			}
		}
	}
	
	public void DoSpawnComplete()
	{
		if (mCombatAgent != null) {
			mCombatAgent.SpawnComplete();
		}
	}
	
	public void DoStunAnimComplete()
	{
		if (mCombatAgent != null) {
			mCombatAgent.StunAnimComplete();
		}
	}

	public void DoAttack()
	{
		if (mCombatAgent != null) {
			if (!mAnim.disableAnimationEvents) {
				mCombatAgent.CombatBehavior.DoAttack();
			}
		}
	}
	
	public void DoSpecialAbility()
	{
		if (mCombatAgent != null) {
			mCombatAgent.CombatBehavior.DoSpecialAbility();
		}
	}
	
	public void DoFirstStrike()
	{
	}

	/// <summary>
	/// Null when the active weapon is not a MeleeWeapon or the parent has no CombatBehavior.
	/// </summary>
	private MeleeWeapon GetMeleeWeapon()
	{
		// Looked up on every call rather than cached, so it reflects whichever weapon is active at
		// that moment.
		CombatBehavior cb = transform.parent.GetComponent<CombatBehavior>();
		return cb != null ? cb.GetActiveWeapon() as MeleeWeapon : null;
	}

	public void StartMeleeTracer()
	{
		MeleeWeapon weapon = GetMeleeWeapon();
		if (weapon != null) {
			weapon.MeleeTracerStart();
		} else {
			mLogger.Warn("AnimEventControl: couldn't find melee weapon for weapon effects.");
		}
	}
	
	public void DoEyeballAttack()
	{
		CombatBehavior cb = transform.parent.GetComponent<CombatBehavior>();
		BrainEyeballWeapon eyeballWeapon = null;
		if (cb != null) {
			eyeballWeapon = cb.GetActiveWeapon() as BrainEyeballWeapon;
		}
		if (eyeballWeapon != null) {
			eyeballWeapon.EyeballAttack();
		} else {
			// A MindControlWeapon takes the plain attack path through CombatBehavior instead. The
			// cast result converts to true when it is not null.
			if (cb != null && cb.GetActiveWeapon() as MindControlWeapon) {
				cb.DoAttack();
			} else {
				mLogger.Warn("AnimEventControl: couldn't find BrainEyeballWeapon.");
			}
		}
	}

	public void ShowWeapon(int show)
	{
		CombatBehavior cb = transform.parent.GetComponent<CombatBehavior>();
		if (cb != null) {
			if (cb.GetActiveWeapon() != null) {
				Renderer renderer = cb.GetActiveWeapon().renderer;
				if (renderer != null) {
					// Animation events pass an int rather than a bool, so any nonzero value shows
					// the weapon.
					renderer.enabled = (show != 0) ? true : false;
				}
			}
		}
	}
	
	public void DoFootstepL()
	{
		if (mSound != null) {
			// true selects the left foot and false the right.
			mSound.PlayFootstep(true);
		}
	}
	
	public void DoFootstepR()
	{
		if (mSound != null) {
			mSound.PlayFootstep(false);
		}
	}
	
	public void PlaySingleSoundOnParent(AudioClip clip)
	{
		transform.parent.audio.PlayOneShot(clip);
	}
	
	public void PlaySingleSound(AudioClip clip)
	{
		transform.audio.PlayOneShot(clip);
	}
	
	public void DoTakeInterestSound(int index)
	{
		if (mSound != null) {
			mSound.OnTakeInterestAnim(index);
		}
	}
	
	public void DoCowerSound(int index)
	{
		if (mSound != null) {
			mSound.OnCowerAnim(index);
		}
	}
	
	public void DoRunningSound()
	{
		if (mSound != null) {
			mSound.OnRunAnim();
		}
	}
	
	public void DoAudioEventWithDataObject(GameObject soundData)
	{
		if (mAnim != null) {
			if (mAnim.disableAnimationEvents) {
				return;
			}
		}

		// The event's object parameter must carry a SoundData. Playback prefers the parent's
		// AudioSource, then this object's, and otherwise plays at the world position.
		SoundData sd = soundData.GetComponent<SoundData>();
		AudioSource audioSource = null;
		if (transform.parent != null) {
			audioSource = transform.parent.audio;
		}
		if (audioSource == null) {
			audioSource = audio;
		}
		if (sd != null) {
			if (audioSource != null) {
				SoundManager.Instance.PlaySound(sd, audioSource);
			} else {
				SoundManager.Instance.PlaySound(sd, transform.position);
			}
		} else {
			mLogger.Error("AnimEventControl: DoAudioEventWithDataObject: Could not find a SoundData component!");
		}
	}
	

	public void DoMissionPopup01()
	{
		// Forwards the intro popup to the MissionIntro singleton, or warns if it is absent.
		if (MissionIntro.Instance != null) {
			MissionIntro.Instance.Popup01();
		} else {
			mLogger.Warn("Could not find the MissionIntro instance!");
		}
	}

}
