using UnityEngine;
using System.Collections.Generic;

/*
 * manages list of MissionBonus objects.
 * 
 * drives the data save/logic during a mission
 * 
 */

public class MissionBonusManager : MonoBehaviour {
	
	/// <summary>
	/// Keys take the form prefix, level name, bonus name; bonus "b1" in level "L" is stored under
	/// "MissionBonus.L.b1".
	/// </summary>
	public const string MISSION_BONUS_PREFERENCE_KEY = "MissionBonus.";
	private LevelInfo levelInfo;
	
	
	public List<MissionBonus> bonuses 
	{
		get {
			return _bonuses;
		}
	}
	List<MissionBonus> _bonuses = new List<MissionBonus>();
	
	
	private static MissionBonusManager instance;
	public static MissionBonusManager Instance
	{
		get {
			return instance;
		}
	}	
	
	private void Awake()
	{
		// The most recently awakened manager becomes Instance.
		instance = this;
	}
	
	// Use this for initialization
	public void Start () 
	{
		GameObject levelInfoGO = GameObject.Find("level_info");
		if (levelInfoGO != null) 
		{
			levelInfo = levelInfoGO.GetComponent<LevelInfo>();
		}
		else 
		{
			Debug.LogError("MissionBonusManager: Start: Could not find level_info object.");
		}
		
		// update bonus list from script
		bonuses.AddRange(GetComponentsInChildren<MissionBonus>());
		if(bonuses.Count == 0)
			Debug.LogError("MissionBonusManager: Could not find any bonuses!");
		else
		{
			Debug.Log ("MissionBonusManager: found " + bonuses.Count + " bonuses");		
		}
	    // PlayerManager.Instance must already exist when this Start runs.
	    PlayerManager.Instance.MissionEnded +=MissionEnded;
	}
	
	
    /*
     * handlers
     */
	// called when mission objectives complete.
	// 	1) award mission complete brains
	// 	2) award bonus brains, if bonus achieved
	public void MissionEnded(bool missionSuccess)
	{
		if(missionSuccess)
		{
			//if user has not already played the mission successfully, 
			//award mission complete brains
			if( IsFirstTime("missionComplete") )
			{
				// Needs level_info to have been found in Start.
				awardBrains(levelInfo.brainsAwarded,"missionComplete");
			}
			else 
			{
				Debug.Log("MissionBonusManager: mission success brains already awarded.  Will not award again");
			}
			
			foreach(MissionBonus bonus in bonuses)
			{
				//award bonus brains if user is qualified
				//	and the bonus is first time
				if(bonus.BonusAchieved())
				{
					// Bonuses are keyed by GameObject name, so two bonuses with the same name
					// share one award.
					if ( IsFirstTime(bonus.transform.name) )
					{
						awardBrains(bonus.brainsAwarded, bonus.transform.name);
					}
					else 
					{
						Debug.Log("MissionBonusManager: bonus[" + bonus.transform.name + "] already awarded.  Will not award again");
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// A stored value other than "true" or "false" (any case) makes Convert.ToBoolean throw
	/// FormatException.
	/// </summary>
	private bool IsFirstTime(string bonusName) 
	{
		//get result for user from playerpreferences
		string result = PlayerPrefs.GetString( createPreferenceKey(bonusName) );
		
		//convert string to bool if not null
		if( result!=null && result.Length>0 )
		{
			return ! System.Convert.ToBoolean(result);
		}
		
		//preference is not set, user never achieved this bonus, return true
		return true;
	}
	
	
	/// <summary>
	/// The award is saved only when brains are actually added. With amount 0 or no
	/// GameSessionManager nothing is stored, so the bonus stays first-time.
	/// </summary>
	private void awardBrains(int amount, string bonusName) 
	{
		if(amount > 0 && GameSessionManager.Instance != null)
		{
			Debug.Log ("awarding " + amount + " brains for bonus[" + bonusName + "]");
			GameSessionManager.Instance.addBrains(amount);
			PlayerPrefs.SetString( createPreferenceKey(bonusName), "true" );
		}
	}
	
	private string createPreferenceKey(string bonusName) 
	{
		string missionName = Application.loadedLevelName;
		return MISSION_BONUS_PREFERENCE_KEY + missionName + "." + bonusName;
	}
}
