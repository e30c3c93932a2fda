using UnityEngine;

public class AttackPoint : MonoBehaviour {

	/// <summary>
	/// A proxy character that represents where zombies will attack
	/// </summary>
	public BaseCharacter attackProxy;
	
	/// <summary>
	/// Indicates how many characters are currently attacking this point.
	/// </summary>
	private int numAttackers;
	
	/// <summary>
	/// Tells us how many humans can attack this location at the same time.
	/// </summary>
	public int maxAttackersAtPoint = 3;
	
	// Takes into account all zombies attacking at this point
	public void AttackerArrived(){
		// A full point deactivates itself, so AttackPoints.GetPoint skips it until an attacker
		// leaves.
		numAttackers++;
		
		if(numAttackers >= maxAttackersAtPoint){
			gameObject.SetActive(false);
		}
	}
	public void AttackerLeft(){
		numAttackers--;
		
		// Clamped at zero so extra AttackerLeft calls cannot push the count negative.
		if(numAttackers < 0)
			numAttackers = 0;
		
		if(numAttackers < maxAttackersAtPoint){
			gameObject.SetActive(true);
		}
	}
}
