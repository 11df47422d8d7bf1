/*
 * Keeps gameplay constants, service endpoints, three PlayerPrefs flags and two ways to clear
 * stored preferences.
 */
using UnityEngine;

public class Settings
{
	public static bool IS_DEBUG = false;

	public const string UNITY_ADS_VIDEO = "video";

	public const string UNITY_ADS_REWARDED_VIDEO = "rewardedVideo";

	public const string APPLE_APP_URL = "https://itunes.apple.com/us/app/flipstone/id0000000000?l=ru&ls=1&mt=8";

	public const string GOOGLE_APP_URL = "market://details?id=com.example.FlipStone#details-reviews";

	public const string API_DOMEN = "http://flipstone.example/api.php?cmd=";

	public const string VK_GROUP_URL = "https://new.vk.com/examplegroup";

	public const string FACEBOOK_GROUP_URL = "https://www.facebook.com/groups/0000000000000000/?fref=ts";

	public const float TIME_MAX = 120f;

	public const float TIME_PLUSE = 3f;

	public const float TIME_MINUS = 3f;

	public const int BONUS_SCORE = 320;

	public const int STEPS_MAX = 21;

	public const int COLOR_MAX = 8;

	public const int ENERGY_LIMIT = 3;

	/// <summary>
	/// Durations in DateTime ticks of 100 ns: 12,000,000,000 ticks is 1200 s, the 20 minutes per
	/// energy unit. ADS_DELTA_TIME's 36,000,000,000 ticks is 3600 s, one hour.
	/// </summary>
	public const long ENERGY_DELTA_TIME = 12000000000L;

	public const long ADS_DELTA_TIME = 36000000000L;

	/// <summary>
	/// These delays are in seconds: 1200 matches the 20-minute energy period, and 86400 is one day.
	/// </summary>
	public const int NOTIFICATION_ENERGY_DELAY = 1200;

	public const int NOTIFICATION_DAY_DELAY = 86400;

	public static bool IsTutorialComplete
	{
		get
		{
			return PlayerPrefs.GetInt("is_tutorial_complete", 0) != 0;
		}
		set
		{
			PlayerPrefs.SetInt("is_tutorial_complete", value ? 1 : 0);
		}
	}

	public static bool IsRateApp
	{
		get
		{
			return PlayerPrefs.GetInt("is_rate_app", 0) != 0;
		}
		set
		{
			PlayerPrefs.SetInt("is_rate_app", value ? 1 : 0);
		}
	}

	public static bool IsJoinGroup
	{
		get
		{
			return PlayerPrefs.GetInt("is_join_group", 0) != 0;
		}
		set
		{
			PlayerPrefs.SetInt("is_join_group", value ? 1 : 0);
		}
	}

	/// <summary>
	/// Clears the tutorial and rating flags but keeps IsJoinGroup, then writes the preferences to
	/// disk immediately.
	/// </summary>
	public static void Wipe()
	{
		IsTutorialComplete = false;
		IsRateApp = false;
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes every PlayerPrefs key, including the stored language and all three flags above.
	/// </summary>
	public static void GlobalWipe()
	{
		Debug.LogWarning("Settings.GlobalWipe()");
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
