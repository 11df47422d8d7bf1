/*
 * Wraps one achievement identifier. Its name and description come from localized arrays indexed by
 * that identifier. Its completed and synced flags persist in PlayerPrefs as 1 or 0, under keys
 * built from the identifier.
 */
using UnityEngine;

public class Achievement
{
	public Achievement(E_AchievementID achievementID)
	{
		AchievementID = achievementID;
	}

	public E_AchievementID AchievementID
	{
		get;
		private set;
	}

	public string Name
	{
		get
		{
			// The enum value indexes the array directly, so the array needs an entry for every
			// identifier.
			return LocalizationManager.Instance.achievementNames[(int)AchievementID];
		}
	}

	public string Description
	{
		get
		{
			return LocalizationManager.Instance.achievementDescriptions[(int)AchievementID];
		}
	}

	public bool IsComplete
	{
		get
		{
			return PlayerPrefs.GetInt("achievement_complete_" + AchievementID, 0) != 0 ? true : false;
		}
		set
		{
			PlayerPrefs.SetInt("achievement_complete_" + AchievementID, (value)? 1 : 0);
		}
	}

	public bool IsSync
	{
		get
		{
			return PlayerPrefs.GetInt("achievement_sync_" + AchievementID, 0) != 0 ? true : false;
		}
		set
		{
			PlayerPrefs.SetInt("achievement_sync_" + AchievementID, (value)? 1 : 0);
		}
	}
}
