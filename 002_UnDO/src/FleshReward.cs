/*
 * When this object's BaseCharacter dies, this rolls against percentChance, a 0–1 fraction. On
 * success it adds a random flesh amount to the RtsPlayerManager and spawns the linked particle
 * prefabs at the object's position.
 */
using UnityEngine;

// Dependencies: RtsPlayerManager, BaseCharacter.
[RequireComponent(typeof(BaseCharacter))]
public class FleshReward : MonoBehaviour {
    public int fleshRewardMin;
    public int fleshRewardMax = 50;
    public GameObject[] particlesObjects;
    public float percentChance = 0.8f;
    
    void Start() {
        GetComponent<BaseCharacter>().DeathEvent += new System.Action<BaseCharacter, UnDO.WeaponHit>(OnBaseCharacterDeath);
    }
    
    private void OnBaseCharacterDeath(BaseCharacter baseChar, UnDO.WeaponHit hit) {

		// With the default 0.8, a roll at or below 0.8 succeeds, which is roughly 80% of deaths.
		if (Random.value <= percentChance) {
			// The integer Random.Range excludes its maximum, so the defaults 0 and 50 give 0 to
			// 49.
			int fleshCalculation = Random.Range (fleshRewardMin, fleshRewardMax);
			(PlayerManager.Instance as RtsPlayerManager).addFlesh (fleshCalculation);
			if (particlesObjects.Length > 0) {
				foreach (GameObject particlesObject in particlesObjects) {
					if (particlesObject != null) {
						Instantiate (particlesObject, transform.position, Quaternion.identity);
					}
				}
			}
		}
    }
}
