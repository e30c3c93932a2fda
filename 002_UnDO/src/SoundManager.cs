/*
 * A global audio service that survives scene loads; the instance set by the most recent Awake
 * wins. It creates positional AudioSources from prefabs, configures them from SoundData with
 * random pitch, random volume and priority, and plays a random clip. The options music volume is
 * applied for the length of each play and then undone by RestoreVolume, using mOwnVolumes. It also
 * drives combat music: each time a player unit sets an enemy, a timestamped request is added, and
 * enough recent requests relative to the number of units fade the StreamingSong source in. A
 * countdown fades the song out after a quiet spell. OnSpawnPlayer must run first, because it finds
 * the song, reads per-level tuning and subscribes to combat events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Replaced by every Awake; a second manager only logs a warning.
	/// </summary>
	private static SoundManager instance;
	public AudioClip goalCompleteSound;
	public AudioClip undeadSpawnSound;
	public GameObject soundAtPositionPrefab;
	public GameObject soundAtPositionPrefab_Gunfire;
	private Transform mSoundAtPositionPrefab_Parent;
	private AudioSource streamingSong;
	/// <summary>
	/// fadingUp and fadingOut mark running fade coroutines; atFullSongVolume blocks a new fade-up;
	/// countingDown keeps the countdown coroutine to a single copy.
	/// </summary>
	private bool fadingUp;
	private bool atFullSongVolume;
	private bool fadingOut;
	private bool countingDown;
	private float mOptionsMusicVolume = 1f;
	/// <summary>
	/// Expiry used when the song starts from stopped; streamingSongExpirationTime applies after a
	/// fade-up of a song that was already playing.
	/// </summary>
	private float streamingSongExpirationInitial = 40f;
	private float streamingSongTimeToExpire;
	private float streamingSongExpirationTime = 20f;
	private float streamingSongFadeUpDuration = 0.5f;
	private float streamingSongFadeOutDuration = 10f;
	/// <summary>
	/// Fraction of commandable units that must have requested music in the last 10 seconds.
	/// </summary>
	private float streamingSongRequestCutoff = 0.5f;
	private int minimumZombiesForStreamingSong = 1;
	private float fullSongVolume = 1f;
	/// <summary>
	/// Fade level before the options factor; the song's actual volume is currentSongVolume times
	/// the music option.
	/// </summary>
	private float currentSongVolume = 1f;
	private float timeOfLastFadeInEvent;
	private List<float> streamingSongRequestQueue = new List<float>();
	/// <summary>
	/// Holds a source's volume from before the options factor, for as long as a RestoreVolume
	/// coroutine watches that source.
	/// </summary>
	private Dictionary<AudioSource, float> mOwnVolumes = new Dictionary<AudioSource, float>();
	private PL.Prolog mLogger;

	public static SoundManager Instance
	{
		get
		{
			return SoundManager.instance;
		}
	}

	private void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
		if (null != instance)
			mLogger.Warn("SoundManager instance created twice!");

		instance = this;
		mLogger.Warn("Marking SoundManager as 'DontDestroyOnLoad'!!!");
		DontDestroyOnLoad(this.transform.gameObject);
	}

	// Use this for initialization
	void Start()
	{
		// audio is the AudioSource on this GameObject. It is the fallback when no prefab is given
		// and the default target of PlayAudioClip(AudioClip).
		audio.volume = 1f;
		if (OptionsManager.Instance != null)
		{
			mOptionsMusicVolume = OptionsManager.Instance.MusicVolume;
			OptionsManager.Instance.MusicVolumeEvent += new Action<float>(this.SetMusicVolume);
		}
		mSoundAtPositionPrefab_Parent = new GameObject("soundAtPositionPrefab_Parent").transform;
	}

	public void OnSpawnPlayer()
	{
		this.RegisterForCombatEvents();
		GameObject streamingSongObject = GameObject.Find("StreamingSong");
		if (streamingSongObject != null)
		{
			this.streamingSong = streamingSongObject.GetComponent<AudioSource>();
			if (this.streamingSong != null)
			{
				// The volume set on the song in the scene becomes the target of every fade-up.
				this.fullSongVolume = this.streamingSong.volume;
				this.currentSongVolume = this.streamingSong.volume;
			}
			else
			{
				mLogger.Warn("SoundManager: OnSpawnPlayer: Could not get AudioSource for streamingSongObject!");
			}
		}
		else
		{
			mLogger.Warn("SoundManager: OnSpawnPlayer: Could not get streamingSongObject!");
		}
		GameObject levelInfoObject = GameObject.Find("level_info");
		if (levelInfoObject != null)
		{
			LevelInfo levelInfo = levelInfoObject.GetComponent<LevelInfo>();
			if (levelInfo != null)
			{
				// A level value overrides the default only when positive, so zero keeps the
				// default.
				if (levelInfo.streamingSongExpirationInitial > 0)
				{
					this.streamingSongExpirationInitial = levelInfo.streamingSongExpirationInitial;
				}
				if (levelInfo.streamingSongExpirationTime > 0f)
				{
					this.streamingSongExpirationTime = levelInfo.streamingSongExpirationTime;
				}
				if (levelInfo.streamingSongFadeUpDuration > 0f)
				{
					this.streamingSongFadeUpDuration = levelInfo.streamingSongFadeUpDuration;
				}
				if (levelInfo.streamingSongFadeOutDuration > 0f)
				{
					this.streamingSongFadeOutDuration = levelInfo.streamingSongFadeOutDuration;
				}
				if (levelInfo.streamingSongRequestCutoff > 0f)
				{
					this.streamingSongRequestCutoff = levelInfo.streamingSongRequestCutoff;
				}
				if (levelInfo.minimumZombiesForStreamingSong > 0)
				{
					this.minimumZombiesForStreamingSong = levelInfo.minimumZombiesForStreamingSong;
				}
			}
		}
		else
		{
			mLogger.Warn("SoundManager: OnSpawnPlayer: Could not find level_info object.");
		}
		if (this.undeadSpawnSound != null)
		{
			this.PlayAudioClip(this.undeadSpawnSound);
		}
	}

	public void SetMusicVolume(float musicOptionsVolume)
	{
		if (this.streamingSong != null)
		{
			// Keeps the current fade level and applies the new factor at once; the stored factor
			// scales later clips.
			this.streamingSong.volume = this.currentSongVolume * musicOptionsVolume;
		}
		this.mOptionsMusicVolume = musicOptionsVolume;
	}

	public AudioSource CreateAudioSourceAtPosition(Vector3 position, bool autoDestruct = true)
	{
		if (this.soundAtPositionPrefab != null)
		{
			GameObject soundObject = UnityEngine.Object.Instantiate(this.soundAtPositionPrefab, position, Quaternion.identity) as GameObject;
			soundObject.transform.parent = mSoundAtPositionPrefab_Parent;
			if (autoDestruct)
			{
				AudioSourceDestructor audioSourceDestructor = soundObject.AddComponent<AudioSourceDestructor>();
				audioSourceDestructor.minimumLifetime = 0.5f;
			}
			return soundObject.GetComponent<AudioSource>();
		}
		// With no prefab, every such caller shares the manager's own source, and autoDestruct has
		// no effect.
		return this.audio;
	}

	public AudioSource CreateAudioSourceAtPosition(GameObject prefab, Vector3 position, bool autoDestruct = true)
	{
		if (prefab != null)
		{
			GameObject soundObject = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
			soundObject.transform.parent = mSoundAtPositionPrefab_Parent;
			if (autoDestruct)
			{
				AudioSourceDestructor audioSourceDestructor = soundObject.AddComponent<AudioSourceDestructor>();
				audioSourceDestructor.minimumLifetime = 0.5f;
			}
			return soundObject.GetComponent<AudioSource>();
		}
		return this.audio;
	}

	public void PlayGoalComplete()
	{
		this.audio.PlayOneShot(this.goalCompleteSound);
	}

	public void PlayAudioClip(AudioClip sound)
	{
		this.PlayAudioClip(sound, this.audio);
	}

	public void PlayAudioClip(AudioClip sound, AudioSource source)
	{
		if (source != null && sound != null)
		{
			// The options factor stays on while the clip plays. The source's own volume is put back
			// once it stops, so repeated calls do not compound the factor.
			float volume = this.OwnVolume(source);
			source.clip = sound;
			source.volume = volume * this.mOptionsMusicVolume;
			source.Play();
			base.StartCoroutine(this.RestoreVolume(source, volume));
		}
		else
		{
			mLogger.Warn("SoundManager: PlayAudioClip: input value(s) missing!");
		}
	}

	public void PlayAudioClip(AudioClip sound, Vector3 position, bool autoDestruct = false)
	{
		AudioSource audioSource = CreateAudioSourceAtPosition(this.soundAtPositionPrefab, position, true);
		if (autoDestruct)
		{
			audioSource.gameObject.AddComponent("AudioSourceDestructor");
		}
		this.PlayAudioClip(sound, audioSource);
	}

	public void PlayRandomAudioClip(AudioClip[] sounds)
	{
		PlayRandomAudioClip(sounds, this.audio);
	}

	public AudioClip PlayRandomAudioClip(AudioClip[] sounds, AudioSource source)
	{
		int index = 0;
		// Random.Range with ints excludes its upper bound, so the index is always in range; a
		// single-clip array skips the roll.
		if (sounds.Length > 1)
		{
			index = UnityEngine.Random.Range(0, sounds.Length);
		}
		if (sounds[index] != null)
		{
			AudioClip audioClip = sounds[index];
			// This runs after SetupAudioSourceFromSoundData, so the SoundData's random volume
			// becomes the own volume. Example: a pick of 0.8 with the option at 0.5 plays at 0.4
			// and returns to 0.8 when playback stops.
			float volume = this.OwnVolume(source);
			source.volume = volume * this.mOptionsMusicVolume;
			source.clip = audioClip;
			source.Play();
			base.StartCoroutine(this.RestoreVolume(source, volume));
			return audioClip;
		}
		mLogger.Debug("SoundManager: PlayRandomAudioClip: Sound clip missing!");
		return null;
	}

	/// <summary>
	/// While an earlier play still holds the options factor on the source, its volume from before
	/// that play; a volume the caller has set since is taken as it is.
	/// </summary>
	private float OwnVolume(AudioSource source)
	{
		float volume;
		// Example: a first play of own volume 0.8 at option 0.5 leaves 0.4 and records 0.8. A
		// second play during the first finds 0.4 == 0.8 × 0.5 and returns 0.8, so it again plays
		// at 0.4, not 0.2. If a caller has set 0.6 in between, there is no match and 0.6 is used.
		if (this.mOwnVolumes.TryGetValue(source, out volume) && source.volume == volume * this.mOptionsMusicVolume)
		{
			return volume;
		}
		return source.volume;
	}

	private IEnumerator RestoreVolume(AudioSource source, float volume)
	{
		// Recorded before waiting; a later play on the same source overwrites the entry, and the
		// first coroutine that sees the source stop restores it and removes the entry.
		this.mOwnVolumes[source] = volume;
		while (source != null && source.isPlaying)
		{
			yield return null;
		}
		// A destroyed source compares equal to null in Unity, so the restore is skipped.
		if (source != null)
		{
			source.volume = volume;
		}
		this.mOwnVolumes.Remove(source);
	}

	private void SetupAudioSourceFromSoundData(AudioSource source, SoundData soundData)
	{
		this.SetupAudioSourceFromSoundData(source, soundData, true);
	}

	private void SetupAudioSourceFromSoundData(AudioSource source, SoundData soundData, bool ignorePriorityFlag)
	{
		if (source != null && soundData != null)
		{
			// Pitch and volume are rolled only when the range differs from the 1.0 default;
			// otherwise they are reset to 1 so a reused source does not keep earlier values.
			if (soundData.minPitch != 1.0f || soundData.maxPitch != 1.0f)
			{
				float pitch = UnityEngine.Random.Range(soundData.minPitch, soundData.maxPitch);
				source.pitch = pitch;
			}
			else
			{
				source.pitch = 1.0f;
			}
			if (soundData.minVolume != 1.0f || soundData.maxVolume != 1.0f)
			{
				float volume = UnityEngine.Random.Range(soundData.minVolume, soundData.maxVolume);
				source.volume = volume;
			}
			else
			{
				source.volume = 1.0f;
			}
			// PlaySound passes false, so priority is always copied; with true, it is copied only
			// when the source's priority is already something other than 128.
			if (!ignorePriorityFlag || source.priority != 128)
			{
				source.priority = soundData.priority;
			}
		}
		else
		{
			mLogger.Warn("SoundManager: SetupAudioSourceFromSoundData(): No AudioSource or SoundData.  Can not configure AudioSource.");
		}
	}

	public void PlaySoundDelayed(SoundData soundData, float delay)
	{
		StartCoroutine(DelayedSoundCoroutine(soundData, delay));
	}

	private IEnumerator DelayedSoundCoroutine(SoundData soundData, float delay)
	{
		// A null SoundData ends the coroutine at once, with no wait or warning; the delayed sound
		// uses whichever manager is Instance when it fires.
		if (soundData != null)
		{
			yield return new WaitForSeconds(delay);
			if (Instance != null)
			{
				Instance.PlaySound(soundData);
			}
		}
	}

	public void PlaySound(SoundData soundData)
	{
		AudioSource source;
		if (soundData != null && soundData.audioClips.Length != 0)
		{
			if (!soundData.isGunfire)
			{
				// This overload places the sound at the world origin; isGunfire chooses the
				// gunfire prefab.
				source = this.CreateAudioSourceAtPosition(this.soundAtPositionPrefab, Vector3.zero);
			}
			else
			{
				source = this.CreateAudioSourceAtPosition(this.soundAtPositionPrefab_Gunfire, Vector3.zero);
			}
			this.PlaySound(soundData, source);
		}
		else
		{
			mLogger.Warn("SoundManager: PlaySound(soundData): Couldn't find audio data. Sound won't play.");
		}
	}

	public AudioClip PlaySound(SoundData soundData, AudioSource source)
	{
		if (soundData != null && soundData.audioClips.Length != 0)
		{
			this.SetupAudioSourceFromSoundData(source, soundData, false);
			return this.PlayRandomAudioClip(soundData.audioClips, source);
		}
		mLogger.Warn("SoundManager: PlaySound(soundData, source): Couldn't find audio data. Sound won't play.");
		return null;
	}

	public void PlaySound(SoundData soundData, Vector3 position)
	{
		AudioSource source;
		if (!soundData.isGunfire)
		{
			source = this.CreateAudioSourceAtPosition(this.soundAtPositionPrefab, position);
		}
		else
		{
			source = this.CreateAudioSourceAtPosition(this.soundAtPositionPrefab_Gunfire, position);
		}
		this.PlaySound(soundData, source);
	}

	public void PlaySound(SoundData soundData, GameObject soundAtPositionPrefab, Vector3 position)
	{
		AudioSource source = this.CreateAudioSourceAtPosition(soundAtPositionPrefab, position);
		this.PlaySound(soundData, source);
	}

	public void FadeInStreamingSong(float duration)
	{
		if (this.streamingSong != null)
		{
			// Starting from stopped skips the fade-up: the song plays at its current fade level,
			// is marked full and gets the longer initial expiry.
			if (!this.streamingSong.isPlaying)
			{
				this.streamingSong.Play();
				if (OptionsManager.Instance != null)
				{
					this.streamingSong.volume = this.currentSongVolume * OptionsManager.Instance.MusicVolume;
				}
				this.timeOfLastFadeInEvent = Time.time;
				this.atFullSongVolume = true;
				this.streamingSongTimeToExpire = this.streamingSongExpirationInitial;
			}
			else
			{
				// Playing but faded or fading out: a running FadeOut is stopped, a fade-up starts
				// and the shorter expiry applies. Every call, full or not, refreshes the
				// last-event time, which keeps the song going.
				if (!this.fadingUp && !this.atFullSongVolume)
				{
					if (this.fadingOut)
					{
						// Stopping by name works only because FadeOut is started by name in
						// StreamingSongCountdown.
						base.StopCoroutine("FadeOut");
						this.fadingOut = false;
					}
					this.fadingUp = true;
					base.StartCoroutine(this.FadeUp(duration));
					this.streamingSongTimeToExpire = this.streamingSongExpirationTime;
				}
				this.timeOfLastFadeInEvent = Time.time;
			}
			// A countdown is started only if none is running; it clears the flag when it hands
			// over to FadeOut.
			if (!this.countingDown)
			{
				this.countingDown = true;
				base.StartCoroutine(this.StreamingSongCountdown());
			}
		}
	}

	private IEnumerator FadeUp(float duration)
	{
		if (this.streamingSong != null)
		{
			// Fades last at least 0.5 s. Example: start 0.2, full 1.0, duration 0.5; after 0.25 s
			// the level is 0.6.
			if (duration < 0.5f)
			{
				duration = 0.5f;
			}
			float pointInTime = 0f;
			float startValue = this.streamingSong.volume;
			while (pointInTime <= duration)
			{
				this.currentSongVolume = Mathf.Lerp(startValue, this.fullSongVolume, pointInTime / duration);
				if (OptionsManager.Instance != null)
				{
					this.streamingSong.volume = this.currentSongVolume * OptionsManager.Instance.MusicVolume;
				}
				else
				{
					this.streamingSong.volume = this.currentSongVolume;
				}
				pointInTime += Time.deltaTime;
				yield return null;
			}
			this.fadingUp = false;
			this.atFullSongVolume = true;
		}
		yield break;
	}

	private IEnumerator FadeOut(float duration)
	{
		if (this.streamingSong != null)
		{
			float pointInTime = 0f;
			float startValue = this.streamingSong.volume;
			// The fade also ends if the song object is destroyed partway.
			while (pointInTime <= duration && this.streamingSong)
			{
				this.currentSongVolume = Mathf.Lerp(startValue, 0f, pointInTime / duration);
				if (OptionsManager.Instance != null)
				{
					this.streamingSong.volume = this.currentSongVolume * OptionsManager.Instance.MusicVolume;
				}
				else
				{
					this.streamingSong.volume = this.currentSongVolume;
				}
				pointInTime += Time.deltaTime;
				yield return null;
			}
			this.fadingOut = false;
			this.atFullSongVolume = false;
		}
		yield break;
	}

	private IEnumerator StreamingSongCountdown()
	{
		while (true)
		{
			// Polled once per fixed step. Example: expiry 40 and last fade-in event at t = 100;
			// the fade-out begins at the first step after t = 140 when no fade is running.
			if (Time.time - this.timeOfLastFadeInEvent > this.streamingSongTimeToExpire && !this.fadingUp && !this.fadingOut)
			{
				this.fadingOut = true;
				this.atFullSongVolume = false;
				base.StartCoroutine("FadeOut", this.streamingSongFadeOutDuration);
				this.countingDown = false;
				break;
			}
			yield return new WaitForFixedUpdate();
		}
		yield break;
	}

	private void RegisterForCombatEvents()
	{
		// Existing units subscribe only if they have both CombatBehavior and Commandable; units
		// added later through UnitAdded need only CombatBehavior.
		List<BaseCharacter> units = PlayerManager.Instance.Units;
		foreach (BaseCharacter baseCharacter in units)
		{
			if (baseCharacter != null)
			{
				CombatBehavior combatBehavior = baseCharacter.GetComponent<CombatBehavior>();
				Commandable commandable = baseCharacter.GetComponent<Commandable>();
				if (combatBehavior != null && commandable != null)
				{
					combatBehavior.AttackHappened += new OnAttackEventHandler(this.OnAttack);
					combatBehavior.SetEnemyHappened += new Action(this.OnSetEnemy);
				}
			}
		}
		PlayerManager.Instance.UnitAdded += new Action<GameObject>(this.OneMoreZombie);
	}

	private void OneMoreZombie(GameObject zombie)
	{
		CombatBehavior combatBehavior = zombie.GetComponent<CombatBehavior>();
		if (combatBehavior != null)
		{
			combatBehavior.AttackHappened += new OnAttackEventHandler(this.OnAttack);
			combatBehavior.SetEnemyHappened += new Action(this.OnSetEnemy);
		}
		else
		{
			mLogger.Warn("GoalAttackUnitWithUnit: Could not find CombatBehavior for an attacker!");
		}
	}

	private void OnAttack(BaseCharacter enemy)
	{
	}

	private void OnSetEnemy()
	{
		this.RequestStreamingSong();
	}

	public void RequestStreamingSong()
	{
		// Each request is timestamped and requests older than 10 s are dropped. The check runs
		// only once the queue holds at least two entries, so a lone request never starts the
		// music.
		List<float> expiredRequests = new List<float>();
		this.streamingSongRequestQueue.Add(Time.time);
		if (this.streamingSongRequestQueue.Count > 1)
		{
			List<float>.Enumerator enumerator = this.streamingSongRequestQueue.GetEnumerator();
			while (enumerator.MoveNext())
			{
				float requestTime = enumerator.Current;
				if (Time.time - requestTime > 10f)
				{
					expiredRequests.Add(requestTime);
				}
			}
			List<float>.Enumerator expiredEnumerator = expiredRequests.GetEnumerator();
			while (expiredEnumerator.MoveNext())
			{
				float expiredTime = expiredEnumerator.Current;
				this.streamingSongRequestQueue.Remove(expiredTime);
			}
			// count is a float, so the division below is not integer division. Example: 3 live
			// requests and 5 commandable units give 0.6 ≥ 0.5 cutoff, and 5 ≥ 1 minimum, so the
			// song fades in.
			float count = PlayerManager.Instance.CommandableUnits.Count;
			if (this.streamingSongRequestQueue.Count / count >= this.streamingSongRequestCutoff && count >= this.minimumZombiesForStreamingSong)
			{
				this.FadeInStreamingSong(this.streamingSongFadeUpDuration);
			}
		}
	}
}
