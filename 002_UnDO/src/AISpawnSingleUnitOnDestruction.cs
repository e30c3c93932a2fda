/*
 * Picks a unit prefab the first time the attached Destructible rattles, and spawns that unit where
 * this object stood when the Destructible is destroyed. Start caches the spawn position and
 * subscribes OnRattle and OnDestruct to the Destructible's events. OnRattle makes its choice once
 * and stores it in unitIndex, which OnDestruct then reads. OnRattle may also play the chosen
 * unit's sound after a delay, limited to one sound per refresh window. If the object is destroyed
 * without ever rattling, nothing spawns and a warning is logged.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Destructible))]
public class AISpawnSingleUnitOnDestruction : MonoBehaviour {
	public event System.Action<GameObject> UnitSpawned;
	
	public GameObject[] unitPrefabs;
	public SoundData[] unitSounds;
	public float unitSoundChance = 1.0f;
	public float unitSoundDelay = 0.5f;
	public float unitSoundRefresh = 3.0f;
	private float lastUnitSound = 0.0f;
	
	/// <summary>
	/// Compared against Random.value in the range 0 to 1, so 0.2 means a roll above 0.2 spawns,
	/// which happens about 80% of the time.
	/// </summary>
	public float percentChanceForNoSpawn = 0.2f;
	
	/// <summary>
	/// -1 means no choice made yet, -2 means the roll chose not to spawn, and 0 or more indexes
	/// unitPrefabs.
	/// </summary>
	private int unitIndex = -1;
	
	/// <summary>
	/// Captured in Start, so the unit appears at the original position even if this object moves
	/// later.
	/// </summary>
	private Vector3 spawnPoint;
	
	private PL.Prolog mLogger;
	
	void Start() {
		spawnPoint = transform.position;
		mLogger = PL.Prolog.AttachLogger(gameObject);
		Destructible destructible = GetComponent<Destructible>();
		destructible.DestructEvent += new System.Action<Destructible>(OnDestruct);
		destructible.RattleEvent += new System.Action<Destructible>(OnRattle);
	}
	
	void OnRattle(Destructible destructible) {
		if (unitIndex == -1) {
			if (unitPrefabs.Length > 0) {
				if (Random.value > percentChanceForNoSpawn) {
					unitIndex = Random.Range(0, unitPrefabs.Length);
				} else {
					unitIndex = -2;
				}
			} else {
				// unitIndex stays at -1, so this warning repeats on every rattle.
				mLogger.Warn("AISpawnPoint: OnRattle: Unit prefab array is empty!");
			}
		}
		if (unitIndex >= 0) {
			// unitSounds is matched to unitPrefabs by index, so a shorter array leaves the higher
			// prefabs silent.
			if (unitIndex < unitSounds.Length) {
				if (unitSounds[unitIndex] != null) {
					if (Random.value <= unitSoundChance) {
						// With a refresh of 3, a sound at time 10 blocks a rattle at 12 and allows
						// one at 13. Because lastUnitSound starts at 0, rattles in the first 3
						// seconds of play are also silent.
						if (Time.time - lastUnitSound >= unitSoundRefresh) {
							StartCoroutine(DelayedSoundCoroutine(unitSounds[unitIndex], unitSoundDelay));
							lastUnitSound = Time.time;
						}
					}
				}
			}
		}
	}
	
	private IEnumerator DelayedSoundCoroutine(SoundData soundData, float delay) {
		if (soundData != null) {
			yield return new WaitForSeconds(delay);
			if (SoundManager.Instance != null) {
				SoundManager.Instance.PlaySound(soundData, transform.position);
			}
		}
	}
	
	void OnDestruct(Destructible destructible) {
		if (unitIndex >= 0) {
			GameObject unit = Instantiate(unitPrefabs[unitIndex], spawnPoint, Quaternion.identity) as GameObject;
			if (unit != null) {
				if (UnitSpawned != null) {
					UnitSpawned(unit);
				}
			}
		} else {
			mLogger.Warn("AISpawnPoint: OnDestruct: no index for prefab to spawn");
		}
	}
}
