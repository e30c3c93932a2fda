using UnityEngine;

/// <summary>
/// Per-level settings, kept on the scene object named "level_info". PlayerManager, RtsControls,
/// SoundManager, MissionIntro and MissionBonusManager each find it by that name.
/// </summary>
public class LevelInfo : MonoBehaviour
{
	// Brains given the first time the mission is won (MissionBonusManager).
	public int brainsAwarded;

	// End-of-mission popups. When one is not set, PlayerManager falls back to its own prefab.
	public GameObject missionSuccessPopupPrefab;
	public GameObject missionSuccessAltPopupPrefab;
	public GameObject missionFailedPopupPrefab;
	public GameObject missionFailedAltPopupPrefab;

	// With this set, GoalGameOver ends the mission once the player has no zombies left.
	public bool endGameOnNoZombies;

	// Camera bounds. RtsControls copies all six as they are, so the defaults match its own.
	public float maxAltitude = 10f;
	public float minAltitude = 5f;
	public float maxX = 50f;
	public float minX = -50f;
	public float maxZ = 50f;
	public float minZ = -50f;

	// Combat music. SoundManager takes a value only when it is above 0, so 0 keeps its default.
	public int streamingSongExpirationInitial;
	public float streamingSongExpirationTime;
	public float streamingSongFadeUpDuration;
	public float streamingSongFadeOutDuration;
	public float streamingSongRequestCutoff;
	// At 1 or less (0 included) MissionIntro fades the song in as soon as the mission starts.
	public int minimumZombiesForStreamingSong;
}
