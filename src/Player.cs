/*
 * Combines a serializable per-game record with static values kept in ObscuredPrefs. The instance
 * properties use obscured types and are saved inside SaveDescript through SaveManager. The static
 * members read or write their prefs key on every access, so they persist independently of the save
 * file. Energy and LastDateEnergy work as a pair: the UTC tick timestamp marks when recovery below
 * the limit began.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Player
{
	public ObscuredFloat Time { get; set; }

	public ObscuredFloat TimeLeft { get; set; }

	public ObscuredInt Score { get; set; }

	public ObscuredInt Steps { get; set; }

	public ObscuredInt Stage { get; set; }

	public ObscuredInt Stage17StepsOrLessInRowCount { get; set; }

	public E_ColorType ColorType { get; set; }

	/// <summary>
	/// Defaults to 3, which equals Settings.ENERGY_LIMIT, so a fresh install starts at full energy.
	/// The setter is private, so changes go through AddEnergy and RemoveEnergy.
	/// </summary>
	public static int Energy
	{
		get
		{
			return ObscuredPrefs.GetInt("energy", Settings.ENERGY_LIMIT);
		}
		private set
		{
			ObscuredPrefs.SetInt("energy", value);
		}
	}

	/// <summary>
	/// There is no upper clamp. From 1, AddEnergy(5) gives 6 and leaves the timestamp untouched.
	/// From 1, AddEnergy() gives 2, which is below 3, so the recovery clock restarts at the current
	/// time.
	/// </summary>
	public static void AddEnergy(int value = 1)
	{
		Energy += value;
		if (Energy < Settings.ENERGY_LIMIT)
		{
			LastDateEnergy = DateTime.UtcNow.Ticks;
		}
	}

	/// <summary>
	/// Stamps the time only when leaving exactly the limit, such as 3 to 2, so recovery counts from
	/// the first drop. From 6 or from 2 the earlier stamp stays.
	/// </summary>
	public static void RemoveEnergy()
	{
		if (Energy == Settings.ENERGY_LIMIT)
		{
			LastDateEnergy = DateTime.UtcNow.Ticks;
		}
		Energy--;
	}

	/// <summary>
	/// Defaults to 0 ticks when never written, so time elapsed since this value spans everything
	/// since DateTime.MinValue.
	/// </summary>
	public static long LastDateEnergy
	{
		get
		{
			return ObscuredPrefs.GetLong("last_date_ticks_energy", 0L);
		}
		set
		{
			ObscuredPrefs.SetLong("last_date_ticks_energy", value);
		}
	}

	/// <summary>
	/// Each booster count, here and in the next two properties, starts at 1 on a fresh install.
	/// </summary>
	public static int BoostStepCount
	{
		get
		{
			return ObscuredPrefs.GetInt("boost_step_count", 1);
		}
		set
		{
			ObscuredPrefs.SetInt("boost_step_count", value);
		}
	}

	public static int BoostTimeCount
	{
		get
		{
			return ObscuredPrefs.GetInt("boost_time_count", 1);
		}
		set
		{
			ObscuredPrefs.SetInt("boost_time_count", value);
		}
	}

	public static int BoostColorCount
	{
		get
		{
			return ObscuredPrefs.GetInt("boost_color_count", 1);
		}
		set
		{
			ObscuredPrefs.SetInt("boost_color_count", value);
		}
	}

	public static bool IsShowAds
	{
		get
		{
			return ObscuredPrefs.GetInt("is_show_ads", 1) != 0;
		}
		set
		{
			ObscuredPrefs.SetInt("is_show_ads", value ? 1 : 0);
		}
	}

	public static long LastDateAds
	{
		get
		{
			return ObscuredPrefs.GetLong("last_date_ticks_ads", 0L);
		}
		set
		{
			ObscuredPrefs.SetLong("last_date_ticks_ads", value);
		}
	}

	public static int GamesPlayedCount
	{
		get
		{
			return ObscuredPrefs.GetInt("statistic_games_played_count", 0);
		}
		set
		{
			ObscuredPrefs.SetInt("statistic_games_played_count", value);
		}
	}

	public static int Stage17StepsOrLessCount
	{
		get
		{
			return ObscuredPrefs.GetInt("statistic_stage_17_steps_or_less_count", 0);
		}
		set
		{
			ObscuredPrefs.SetInt("statistic_stage_17_steps_or_less_count", value);
		}
	}

	public static int Stage21StepsOrLessCount
	{
		get
		{
			return ObscuredPrefs.GetInt("statistic_stage_21_steps_or_less_count", 0);
		}
		set
		{
			ObscuredPrefs.SetInt("statistic_stage_21_steps_or_less_count", value);
		}
	}

	public static int StageEqual21StepsCount
	{
		get
		{
			return ObscuredPrefs.GetInt("statistic_stage_equal_21_steps_count", 0);
		}
		set
		{
			ObscuredPrefs.SetInt("statistic_stage_equal_21_steps_count", value);
		}
	}

	/// <summary>
	/// Resets only the four statistic counters. Energy, booster counts, the ad flag and the
	/// timestamps keep their values.
	/// </summary>
	public static void Wipe()
	{
		GamesPlayedCount = 0;
		Stage17StepsOrLessCount = 0;
		Stage21StepsOrLessCount = 0;
		StageEqual21StepsCount = 0;
	}
}
