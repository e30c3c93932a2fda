using UnityEngine;

/// <summary>
/// Runs the mission select screen. Unlocks and the default mission are kept in PlayerPrefs, so a
/// level-complete screen can set them without a MissionSelectManager in its scene.
/// </summary>
public class MissionSelectManager : MonoBehaviour
{
	/// <summary>
	/// The mission's name is the tail of its PlayerPrefs key.
	/// </summary>
	public enum MissionNames
	{
		mission01_SmallTown,
		mission02_SmallTown,
		mission03_PoliceStation
	}

	/// <summary>
	/// Holds the name of the mission the screen selects first.
	/// </summary>
	public const string DEFAULT_MISSION_PREFERENCE_KEY = "DefaultMission";

	private PL.Prolog mLogger;

	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}

	/// <summary>
	/// Stored under MISSION_UNLOCK_PREFERENCE_KEY plus the mission name, so deleting that key (as
	/// MissionUnlockTester does) locks the mission again.
	/// </summary>
	public static void UnlockMission(MissionNames mission)
	{
		Debug.Log("MissionSelectManager: unlocking mission[" + mission + "]");
		PlayerPrefs.SetString(MissionUnlockTester.MISSION_UNLOCK_PREFERENCE_KEY + mission.ToString(), "true");
		PlayerPrefs.Save();
	}

	public static void SetDefaultMission(MissionNames mission)
	{
		Debug.Log("MissionSelectManager: default mission is now [" + mission + "]");
		PlayerPrefs.SetString(DEFAULT_MISSION_PREFERENCE_KEY, mission.ToString());
		PlayerPrefs.Save();
	}

	public void DoBrainSupply()
	{
		if (BrainSupplyManager.Instance != null)
		{
			BrainSupplyManager.Instance.EnableBrainSupply(true);
		}
		else
		{
			mLogger.Error("MissionSelectManager: DoBrainSupply: Could not find BrainSupplyManager!");
		}
	}
}
