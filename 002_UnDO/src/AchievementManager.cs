using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that survives scene loads. It reports achievement progress, in percent, through the
/// engine's Social interface and shows the platform's achievement and leaderboard screens. It signs
/// in to nothing; a report made while no user is signed in fails and is only logged.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager instance { get; private set; }

	/// <summary>
	/// The highest progress the platform has accepted for each achievement this session. A report
	/// that would not raise it is not sent again, as goals report 100 each time they complete.
	/// </summary>
	private Dictionary<string, double> mReportedProgress = new Dictionary<string, double>();

	private PL.Prolog mLogger;

	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
		// The newest instance takes over, as with the other managers that survive scene loads.
		instance = this;
		DontDestroyOnLoad(transform.gameObject);
	}

	public void ReportProgress(string achievement, double percent)
	{
		double reported;
		if (mReportedProgress.TryGetValue(achievement, out reported) && percent <= reported)
		{
			mLogger.Fine("AchievementManager: " + achievement + " already at " + reported + ", not reporting " + percent);
			return;
		}

		mLogger.Info("AchievementManager: reporting " + achievement + " progress " + percent);
		Social.ReportProgress(achievement, percent, delegate(bool success)
		{
			if (success)
			{
				// Replies may come back out of order, so only a higher value is kept.
				double accepted;
				if (!mReportedProgress.TryGetValue(achievement, out accepted) || percent > accepted)
				{
					mReportedProgress[achievement] = percent;
				}
			}
			else
			{
				mLogger.Warn("AchievementManager: reporting " + achievement + " progress " + percent + " failed");
			}
		});
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Forgets the progress reported so far, so every achievement is reported again from its next
	/// report on, whatever its value. The platform keeps what it was sent; Social has no call to
	/// reset it.
	/// </summary>
	public void ClearAchievments()
	{
		mLogger.Info("AchievementManager: clearing reported progress of " + mReportedProgress.Count + " achievements");
		mReportedProgress.Clear();
	}
}
