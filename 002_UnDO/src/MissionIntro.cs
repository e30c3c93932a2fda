/*
 * Controls a mission's intro and its hand-over to play. Awake stores the component as the static
 * Instance, so the last one awakened wins. If neither an intro camera nor a first popup is set,
 * Start skips the intro and starts the mission at once. CancelIntro jumps ahead in the intro
 * camera's animation, Popup01 shows the first popup, and StartMission switches to the HUD, removes
 * the intro camera, requests the player spawn and raises MissionStartedEvent.
 */
using UnityEngine;

public class MissionIntro : MonoBehaviour 
{
	public GameObject popup01;
	public GameObject introCamera;
	public Camera hudCamera;
	public GameObject cancelIntro;

	private PL.Prolog mLogger;
	
	/*****
	 * single instance
	 */
	private static MissionIntro instance;
	
	public static MissionIntro Instance
	{
		get {
			return instance;
		}
	}	
	
	private void Awake()
	{
		instance = this;
		
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}
	
	public event System.Action MissionStartedEvent;
	
	// Use this for initialization
	void Start ()
	{
		if(introCamera == null && popup01 == null)
		{
			StartMission();
		}
	}
	
	public void CancelIntro()
	{
		if(introCamera != null)
		{
			// The jump point is chosen by this object's name; for example, "mission02" sets its
			// clip's time to 4 seconds, and any other name only logs.
			switch (gameObject.name) 
			{
			case "mission01":
				introCamera.animation["camera_intro_mission01_unity"].time = 27.66f;
				break;
			case "mission02":
				introCamera.animation["mission02_introCamera"].time = 4;
				break;
			case "mission03":
				introCamera.animation["camera_intro_mission03_unity"].time = 15;
				break;
			case "mission04":
				introCamera.animation["camera_intro_mission04_unity"].time = 27.66f;
				break;
			case "mission05":
				introCamera.animation["camera_intro_mission05_unity"].time = 19;
				break;
				
			default:
				Debug.Log("No CancelIntro implementation specified.");
				break;
			}
		}
		else
			Debug.LogWarning("MissionManager: StartGame: Could not find introCamera!!");
	}
	
	public void Popup01()
	{
		if(popup01 != null)
		{
			popup01.SetActive(true);
			if(SoundManager.Instance != null)
				SoundManager.Instance.PlayGoalComplete();

			if(cancelIntro != null)
				Destroy(cancelIntro);
		}
		else
			Debug.LogWarning("MissionManager: StartGame: Could not find popup01! Mission interuptus.");
	}
	
	/// <summary>
	/// Each call sends a spawn request and then raises MissionStartedEvent, last of all, after the
	/// HUD and music are set up.
	/// </summary>
	public void StartMission()
	{
		if(hudCamera != null)
		{
			hudCamera.enabled = true;
			var ui = hudCamera.gameObject.GetComponent<UICamera>();
			if(ui != null)
				ui.enabled = true;
			else
				mLogger.Error("No UICamera component to enable! Eek!");
		}
		
		if(introCamera != null)
		{
			// Remove intro stuff
			var listener = introCamera.GetComponentInChildren<AudioListener>();
			if(listener != null)
			{
				Destroy (listener);
			}
			Destroy(introCamera);
		}
		else
			Debug.LogWarning("MissionManager: StartMission: Could not find introCamera! Eek!");
		
		// spawn RTS player
		NetworkManager.Instance.SendSpawnRequest ();
		Debug.Log("Mission02Manager: StartMission: Spawn request sent to NetworkManager for RTS player");
		
		GameObject levelInfoGO = GameObject.Find("level_info");
		if (levelInfoGO != null) 
		{
			LevelInfo levelInfo = levelInfoGO.GetComponent<LevelInfo>();
			if (levelInfo != null && levelInfo.minimumZombiesForStreamingSong <= 1 && SoundManager.Instance != null)
			{
				SoundManager.Instance.FadeInStreamingSong(0);
			}
		}
		
		if(popup01 != null)
		{
			popup01.animation.Play("OutBottom");
			// The popup is destroyed 1 second later so the OutBottom animation can play first.
			Destroy(popup01, 1);
		}
		
		// notify any listeners
		if(MissionStartedEvent != null)
			MissionStartedEvent();
	}
}
