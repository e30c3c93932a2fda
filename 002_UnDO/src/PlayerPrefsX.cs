using UnityEngine;

public class PlayerPrefsX {
	public static void SetBool(string name, bool booleanValue) {
		// Stored as the int 1 or 0.
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
	}
	
	// Get a bool from playerprefs. 
	// Precondition: You have already saved this bool
	public static bool GetBool(string name) {
		// Any value other than 1 reads as false, including a missing key.
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
	}
	
	// Get a bool. If it doesnt exist, return the defaultValue.
	public static bool GetBool(string name, bool defaultValue) {
		if (PlayerPrefs.HasKey(name)) {
			return GetBool(name);
		} else {
			return defaultValue;
		}
	}
}
