/*
 * Keeps four player options in PlayerPrefs and reports each change through an event: whether the
 * HUD follows enemies, friendlies and inanimate objects, and the music volume. Awake publishes the
 * static instance and keeps the object alive across scene loads. Start loads each stored value, or
 * writes its default when the key is missing. Each property setter updates its field, writes and
 * saves PlayerPrefs at once, then raises the matching event with the new value.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour {
	
	
	/// <summary>
	/// Points at whichever OptionsManager last ran Awake; it stays null until one has.
	/// </summary>
	private static OptionsManager instance;
	
	public static OptionsManager Instance {
		get{
			return instance;
		}
	}
	
	public event System.Action<bool> FollowHudEnemiesEvent;
	public event System.Action<bool> FollowHudFriendliesEvent;
	public event System.Action<bool> FollowHudInanimateEvent;
	public event System.Action<float> MusicVolumeEvent;
	
	/// <summary>
	/// Until Start runs, these read false and the volume reads 0, not the stored or default values.
	/// </summary>
	private bool mFollowHudEnemies;
	private bool mFollowHudFriendlies;
	private bool mFollowHudInanimate;
	
	private float mMusicVolume;

	private PL.Prolog mLogger;

    // Use this for initialization
    void Awake () {
		instance = this;
        mLogger = PL.Prolog.AttachLogger(gameObject);
        mLogger.Log(PL.Levels.Fine, "Marking OptionsManager as 'DontDestroyOnLoad'!");
        DontDestroyOnLoad(transform.gameObject);
	}
	
	/// <summary>
	/// Missing keys get their defaults written back: enemies true, friendlies and inanimate false,
	/// volume 1. The single Save at the end flushes whatever was read or written.
	/// </summary>
	void Start(){
		if(PlayerPrefs.HasKey("followHudEnemies")){
			bool follow = PlayerPrefsX.GetBool("followHudEnemies");
			mFollowHudEnemies = follow;
		}else{
			PlayerPrefsX.SetBool("followHudEnemies", true);
			mFollowHudEnemies = true;
		}
		
		if(PlayerPrefs.HasKey("followHudFriendlies")){
			bool follow = PlayerPrefsX.GetBool("followHudFriendlies");
			mFollowHudFriendlies = follow;
		}else{
			PlayerPrefsX.SetBool("followHudFriendlies", false);
			mFollowHudFriendlies = false;
		}
		
		if(PlayerPrefs.HasKey("followHudInanimate")){
			bool follow = PlayerPrefsX.GetBool("followHudInanimate");
			mFollowHudInanimate = follow;
		}else{
			PlayerPrefsX.SetBool("followHudInanimate", false);
			mFollowHudInanimate = false;
		}
		
		if(PlayerPrefs.HasKey("musicVolume")){
			float vol = PlayerPrefs.GetFloat("musicVolume");
			mMusicVolume = vol;
		}else{
			PlayerPrefs.SetFloat("musicVolume", 1f);
			mMusicVolume = 1f;
		}
		PlayerPrefs.Save();
	}
	
	public float MusicVolume{
		get{
			return mMusicVolume;
		}
		// Listeners run after the value is saved, so reading the property or PlayerPrefs from a
		// handler already gives the new value.
		set{
			mMusicVolume = value;
			PlayerPrefs.SetFloat("musicVolume", mMusicVolume);
			PlayerPrefs.Save();
			if(MusicVolumeEvent != null){
				MusicVolumeEvent(value);
			}
		}
	}
	
	public bool FollowHudEnemies{
		get{
			return mFollowHudEnemies;
		}
		set{
			mFollowHudEnemies = value;
			PlayerPrefsX.SetBool("followHudEnemies", mFollowHudEnemies);
			PlayerPrefs.Save();
			if(FollowHudEnemiesEvent != null){
				FollowHudEnemiesEvent(value);
			}
		}
	}
	
	public bool FollowHudFriendlies{
		get{
			return mFollowHudFriendlies;
		}
		set{
			mFollowHudFriendlies = value;
			PlayerPrefsX.SetBool("followHudFriendlies", mFollowHudFriendlies);
			PlayerPrefs.Save();
			if(FollowHudFriendliesEvent != null){
				FollowHudFriendliesEvent(value);
			}
		}
	}
	
	public bool FollowHudInanimate{
		get{
			return mFollowHudInanimate;
		}
		set{
			mFollowHudInanimate = value;
			PlayerPrefsX.SetBool("followHudInanimate", mFollowHudInanimate);
			PlayerPrefs.Save();
			if(FollowHudInanimateEvent != null){
				FollowHudInanimateEvent(value);
			}
		}
	}
}
