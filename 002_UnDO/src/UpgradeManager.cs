/*
 * Holds upgrade levels across scenes: setUpgradeLevel writes a level to PlayerPrefs and an
 * in-memory cache, and getUpgradeLevel reads the cache, then PlayerPrefs, returning 0 when neither
 * has the key. It also finds Upgrade components in its list by type.
 */
using UnityEngine;
using System.Collections.Generic;


public class UpgradeManager : MonoBehaviour {
    protected static UpgradeManager instance;
    public List<Upgrade> upgrades;

    private Dictionary<string, int> mUpgrades = new Dictionary<string, int>();

    private int maxUpgradeLevel = 4;

    public static UpgradeManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        // Each Awake overwrites instance, so the most recently awakened manager is the one
        // Instance returns.
        instance = this;
        Debug.LogWarning("Marking UpgradeManager as 'DontDestroyOnLoad'!!!");
        DontDestroyOnLoad(transform.gameObject);
    }

    public T GetUpgrade<T>() where T : Upgrade {
        // First entry that is T or derives from it; null when none matches.
        Upgrade result = upgrades.Find(upgrade => upgrade is T);
        if (result == null) {
            return null;
        }

        return result as T;
    }

    // Maximum level of a zombie :D
    public int MaxUpgradeLevel {
        get {
            return maxUpgradeLevel;
        }
    }

    public void setUpgradeLevel(string name, int level) {
        // Levels outside 1 to 4 are only logged, still saved, e.g. 7 is written as is.
        if (level < 1 || level > maxUpgradeLevel) {
            Debug.LogError("UpgradeManager: setting upgrade[" + name + "] level[" + level + "] - OUT OF v1.0 RANGE!");
        }
        else {
            Debug.Log("UpgradeManager: setting upgrade[" + name + "] level[" + level + "]");
        }
        
        PlayerPrefs.SetInt(name, level);
        PlayerPrefs.Save();
        if (mUpgrades.ContainsKey(name)) {
            mUpgrades[name] = level;
        }
        else {
            mUpgrades.Add(name, level);
        }
    }

    public int getUpgradeLevel(string name) {
        if (mUpgrades.ContainsKey(name)) {
            return mUpgrades[name];
        }
        else {
            if (PlayerPrefs.HasKey(name)) {
                mUpgrades[name] = PlayerPrefs.GetInt(name);
                return mUpgrades[name];
            }
            else {
                // A missing key returns 0 without being cached.
                return 0;
            }
        }
    }
}
