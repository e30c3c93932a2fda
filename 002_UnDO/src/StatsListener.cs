using UnityEngine;

public abstract class StatsListener : MonoBehaviour {

	public abstract void StatUpdated(string statName, double oldValue, double newValue);
	
	// StatsManager sets its Instance in Awake, before any Start of the scene.
	void Start(){
		if(StatsManager.Instance != null)
			init();
	}
	
	/// <summary>
	/// A listener receives no stat updates until this is called.
	/// </summary>
	public void init(){
		StatsManager.Instance.StatUpdate += StatUpdated;
	}
}
