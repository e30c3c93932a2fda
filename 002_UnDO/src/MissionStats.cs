/// <summary>
/// The result of the last mission played. PlayerManager.EndMission stores one in
/// GameSessionManager.missionStats, and the level-complete screen (LevelComplete) reads it.
/// </summary>
public class MissionStats
{
	public bool victory;

	public MissionStats(bool victory)
	{
		this.victory = victory;
	}
}
