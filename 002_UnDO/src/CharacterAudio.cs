/*
 * Plays a character's voice and footstep sounds through SoundManager in response to animation and
 * GUI calls. All dialog goes through one AudioSource per character. Each new line destroys the
 * previous source and creates a fresh one at the character's position, so lines never overlap, and
 * death stops whatever is playing. Interest, cower and run dialog are each limited by a refresh
 * time and a random chance. Footsteps use separate positional sources and can overlap dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
	public SoundData footstepL;
	public SoundData footstepR;
	public SoundData cowerDialog;
	public SoundData unitSelectAudio;
	public SoundData unitActionAudio;
	public List<SoundData> interestEventDialog;
	public List<SoundData> cowerEventDialog;
	public List<SoundData> fleeEventDialog;
	public List<SoundData> chaseEventDialog;
	/// <summary>
	/// Each chance is compared with Random.value in [0, 1], so 1 always passes; refresh values are
	/// seconds of Time.time.
	/// </summary>
	public float chanceForTakeInterestDialog = 0.50f;
	public float takeInterestRefresh = 3.00f;
	public float chanceForCowerDialog = 0.50f;
	public float cowerDialogRefresh = 3.00f;
	public float chanceForRunDialog = 0.50f;
	public float runDialogRefresh = 3.00f;
	private CombatAgent mCombatAgent;
	private AudioSource mDialogAudioSource;
	/// <summary>
	/// These start at 0, so the matching dialog is suppressed during the first refresh seconds of
	/// game time.
	/// </summary>
	private float lastTakeInterest;
	private float lastCowerDialog;
	private float lastRunDialog;

	private void Start()
	{
		mCombatAgent = GetComponent<CombatAgent>();
		if (mCombatAgent == null)
		{
			Debug.LogError("CharacterAudio: Awake: No CombatAgent found!", this.gameObject);
		}
		BaseCharacter baseCharacter = GetComponent<BaseCharacter>();
		if (baseCharacter != null)
		{
			// Removing before adding keeps this handler subscribed at most once.
			baseCharacter.DeathEvent -= this.OnDeath;
			baseCharacter.DeathEvent += this.OnDeath;
		}
		mDialogAudioSource = null;
		if (SoundManager.Instance == null)
		{
			Debug.LogError("CharacterAudio: Awake: Could not find SoundManager instance!");
		}
	}

	public void OnTakeInterestAnim(int index)
	{
		// Example: refresh 3 and last line at 10.0; a call at 12.5 gives 2.5 < 3 and is ignored.
		// The timer is reset only when every test passes, even if the chosen slot holds null.
		if (interestEventDialog != null && Time.time - lastTakeInterest >= takeInterestRefresh && index < interestEventDialog.Count && UnityEngine.Random.value <= chanceForTakeInterestDialog)
		{
			SoundData soundData = interestEventDialog[index];
			if (soundData != null)
			{
				SoundManager.Instance.PlaySound(soundData, GetDialogAudioSource());
			}
			lastTakeInterest = Time.time;
		}
	}

	public void OnCowerAnim(int index)
	{
		if (cowerEventDialog != null && Time.time - lastCowerDialog >= cowerDialogRefresh && index < cowerEventDialog.Count && UnityEngine.Random.value <= chanceForCowerDialog)
		{
			SoundData soundData = cowerEventDialog[index];
			if (soundData != null)
			{
				SoundManager.Instance.PlaySound(soundData, GetDialogAudioSource());
			}
			lastCowerDialog = Time.time;
		}
	}

	public void OnRunAnim()
	{
		// Unlike interest and cower, the timer resets whether or not the roll succeeds, so a
		// failed roll still waits a full refresh.
		if (Time.time - lastRunDialog >= runDialogRefresh)
		{
			if (UnityEngine.Random.value < chanceForRunDialog)
			{
				CombatAgent.AggroLevel aggro = mCombatAgent.aggro;
				// Aggro levels other than Chase and Flee play nothing.
				if (aggro == CombatAgent.AggroLevel.Chase)
				{
					DoChaseSound();
				}
				if (aggro == CombatAgent.AggroLevel.Flee)
				{
					DoFleeSound();
				}
			}
			lastRunDialog = Time.time;
		}
	}

	private void DoFleeSound()
	{
		if (fleeEventDialog != null && fleeEventDialog.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, fleeEventDialog.Count);
			SoundData soundData = fleeEventDialog[index];
			if (soundData != null)
			{
				SoundManager.Instance.PlaySound(soundData, GetDialogAudioSource());
			}
		}
	}

	private void DoChaseSound()
	{
		if (chaseEventDialog != null && chaseEventDialog.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, chaseEventDialog.Count);
			SoundData soundData = chaseEventDialog[index];
			if (soundData != null)
			{
				SoundManager.Instance.PlaySound(soundData, GetDialogAudioSource());
			}
		}
	}

	public void OnGuiAction()
	{
		if (unitActionAudio != null)
		{
			SoundManager.Instance.PlaySound(unitActionAudio, GetDialogAudioSource());
		}
	}

	private AudioSource GetDialogAudioSource()
	{
		// Destroys the previous source so only one dialog source exists per character;
		// autoDestruct is false because this class destroys the source itself.
		KillDialogAudioSource();
		mDialogAudioSource = SoundManager.Instance.CreateAudioSourceAtPosition(gameObject.transform.position, autoDestruct: false);
		return mDialogAudioSource;
	}

	private void KillDialogAudioSource()
	{
		if (mDialogAudioSource != null)
		{
			mDialogAudioSource.Stop();
			UnityEngine.Object.Destroy(mDialogAudioSource.gameObject);
			mDialogAudioSource = null;
		}
	}

	private void OnDeath(BaseCharacter unit, UnDO.WeaponHit hit)
	{
		// Cuts off any line still playing when the character dies.
		KillDialogAudioSource();
	}

	public void PlayFootstep(bool isLeftFoot)
	{
		if (isLeftFoot)
		{
			if (footstepL != null)
			{
				// Footsteps bypass the dialog source, so they never cut off a line.
				SoundManager.Instance.PlaySound(footstepL, gameObject.transform.position);
			}
		}
		else if (footstepR != null)
		{
			SoundManager.Instance.PlaySound(footstepR, gameObject.transform.position);
		}
	}
}
