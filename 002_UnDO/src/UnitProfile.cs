using UnityEngine;

/*
Class holding profile data for different Units(Living and Dead in this Case).
Holds information about the Unit such as
- Price 
- Portrait
- Etc
*/
public class UnitProfile : MonoBehaviour {
	
	public enum UnitType{
		Zombie,
		SpeedZombie,
		TankZombie,
		BrainZombie,
		Human
		
	}
	
	/// <summary>
	/// Set in the inspector per unit prefab. The brain cost is a whole number, and the flesh cost
	/// is a float.
	/// </summary>
	public UnitType type;
	public int brainCost;
	public float fleshCost;
	public string btnTypeSelected;
	public string btnTypeAlive;
	
	public string guiSoundsName;
}
