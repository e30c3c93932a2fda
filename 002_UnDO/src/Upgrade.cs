using UnityEngine;

/// <summary>
/// The level is stored under the GameObject name plus "_level", so two upgrades with the same name
/// share one level.
/// </summary>
public abstract class Upgrade : MonoBehaviour {
	protected int level;

	protected void Awake() {
		// Load our upgrade level from the player prefs on startup.
        level = PlayerPrefs.GetInt(name + "_level");
	}

	public int GetLevel() {
		return level;
	}

	// Your over-ride happens in here along with your logic application.
	public abstract bool Apply(BaseCharacter unit);

	// Store the level and save it to the player prefs.
	public void SetLevel(int level) {
		this.level = level;
		PlayerPrefs.SetInt(name + "_level", level);
	}
	/// <summary>
	/// This only ever raises the level; an equal or lower value is ignored.
	/// </summary>
	public void Unlock(int level) {
		if (level > this.level) {
			SetLevel(level);
		}
	}
}
