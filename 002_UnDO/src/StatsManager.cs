using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds the player's running stats, such as "fleshSpent" and "tankKills", and raises StatUpdate on
/// every change. A stat is read from PlayerPrefs the first time it is asked for, starting at 0 when
/// none is stored, and is written back by SaveStats.
/// </summary>
public class StatsManager : MonoBehaviour
{
	/// <summary>
	/// Keys take the form prefix plus stat name; "tankKills" is stored under "Stats.tankKills".
	/// </summary>
	public const string STATS_PREFERENCE_KEY = "Stats.";

	private static StatsManager instance;

	// Arguments are the stat's name, its old value and its new value.
	public event Action<string, double, double> StatUpdate;

	private Dictionary<string, double> mStats = new Dictionary<string, double>();

	private PL.Prolog mLogger;

	public static StatsManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// The most recently awakened manager becomes Instance.
		instance = this;
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}

	// Stats changed in this scene are kept when it unloads.
	void OnDestroy()
	{
		SaveStats();
	}

	public double GetStat(string statName)
	{
		double value;
		if (!mStats.TryGetValue(statName, out value))
		{
			value = LoadStat(statName);
			mStats[statName] = value;
		}
		return value;
	}

	/// <summary>
	/// Listeners hear every call, also one that sets the value the stat already has.
	/// </summary>
	public void SetStat(string statName, double value)
	{
		double oldValue = GetStat(statName);
		mStats[statName] = value;
		mLogger.Fine("StatsManager: stat[" + statName + "] " + oldValue + " -> " + value);

		if (StatUpdate != null)
		{
			StatUpdate(statName, oldValue, value);
		}
	}

	public void IncrementStat(string statName, double amount)
	{
		SetStat(statName, GetStat(statName) + amount);
	}

	/// <summary>
	/// Writes every stat read or changed since the scene started. Doubles are stored as text,
	/// because PlayerPrefs holds only ints, floats and strings.
	/// </summary>
	public void SaveStats()
	{
		foreach (KeyValuePair<string, double> stat in mStats)
		{
			PlayerPrefs.SetString(STATS_PREFERENCE_KEY + stat.Key, stat.Value.ToString("R", CultureInfo.InvariantCulture));
		}
		PlayerPrefs.Save();
	}

	private double LoadStat(string statName)
	{
		string stored = PlayerPrefs.GetString(STATS_PREFERENCE_KEY + statName);
		if (stored != null && stored.Length > 0)
		{
			return double.Parse(stored, CultureInfo.InvariantCulture);
		}
		return 0;
	}
}
