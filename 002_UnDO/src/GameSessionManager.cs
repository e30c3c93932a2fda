/*
 * Keeps the player's brain count across scene loads. The most recently awakened instance becomes
 * the static Instance. Start loads the SaveGame and the stored count. Every change goes through
 * setBrains, which writes PlayerPrefs, saves the SaveGame and raises BrainSupplyChangeEvent.
 */
using UnityEngine;

public class GameSessionManager : MonoBehaviour
{
    private int brains;
    private SaveGame mSaveGame;

	[System.NonSerialized]
    public MissionStats missionStats;

    public int defaultBrains = 20;

    protected static GameSessionManager instance;
    public static GameSessionManager Instance
    {
        get { return instance; }
    }

	void Awake()
	{
        instance = this;

        //This is important, so that the game session survives the level load
        DontDestroyOnLoad(transform.gameObject);
	}

	public SaveGame SaveGame
	{
		get { return mSaveGame; }
	}

    void Start()
    {
        mSaveGame = global::SaveGame.Load();
        // Falls back to defaultBrains when no "brains" key has been stored yet.
        brains = PlayerPrefs.GetInt("brains", defaultBrains);
    }
	
    public event System.Action<int> BrainSupplyChangeEvent;
	
    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationQuit()
    {
    }

    public void saveGameSessionData()
    {
        PlayerPrefs.SetInt("brains", brains);
        PlayerPrefs.Save();
        mSaveGame.Save();
    }

    public int getBrains()
    {
        return brains;
    }


    //Setup method to control setters and add delegation.
    public void setBrains(int brains)
    {
        Debug.Log("setBrains[" + brains + "]");
        this.brains = brains;
        this.saveGameSessionData();
        if (BrainSupplyChangeEvent != null) BrainSupplyChangeEvent(brains);
    }

    public void addBrains(int amount)
    {
        // The field is updated first, then setBrains stores and broadcasts the new value; for
        // example, 20 plus 5 becomes 25.
        int newBrains = brains += amount;
        setBrains(newBrains);
    }

    public bool removeBrains(int amount)
    {
        // Zero or negative amounts succeed with no change. An amount above the count returns false
        // and leaves the count as it was: with 20 brains, removing 25 fails and removing 20 leaves
        // 0.
        if (amount <= 0)
        {
            return true;
        }
        if (amount <= brains)
        {
            int newBrains = brains -= amount;
            setBrains(newBrains);
            return true;
        }
        return false;
    }
	

}
