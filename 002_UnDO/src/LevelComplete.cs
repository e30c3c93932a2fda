using UnityEngine;

/// <summary>
/// Base for a mission's level-complete screen. When the screen starts, the subclass is handed the
/// stats that the end of the mission left in the game session.
/// </summary>
public abstract class LevelComplete : MonoBehaviour
{
	protected PL.Prolog mLogger;

	protected virtual void Start()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);

		MissionStats stats = null;
		if (GameSessionManager.Instance != null)
		{
			stats = GameSessionManager.Instance.missionStats;
		}

		// Without a session, or before any mission has ended, there is no result to act on.
		if (stats != null)
		{
			OnLevelComplete(stats);
		}
		else
		{
			mLogger.Warn("LevelComplete: Start: No mission stats in the game session!");
		}
	}

	protected abstract void OnLevelComplete(MissionStats stats);
}
