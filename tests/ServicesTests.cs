/*
 * Most tests seed the prefs file with SetPref, run the game as a child process through GameRun
 * with no server URL, and check the printed screens and the prefs written back. Runs of one
 * GameRun share a folder, so a later run sees what an earlier one saved. The approved-purchase
 * test runs Program.Run inside the test process instead and captures Console output to read the
 * screens.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Jobs: the store, daily rewards, settings, reminders, the join-group and rate prompts, the
/// language, the FPS counter and the camera.
/// </summary>
public class ServicesTests
{
	private const string SIGNED_IN_KEY = "0123456789abcdef0123456789abcdef";

	/// <summary>
	/// A signed-in profile whose daily reward for today is already taken.
	/// </summary>
	private static GameRun SignedIn()
	{
		GameRun run = new GameRun();
		run.SetPref("string", "session_key", SIGNED_IN_KEY);
		// Both dates are today's UTC midnight in ticks, so today's reward counts as given. Tests
		// move the last date back a day to make a new day.
		run.SetPref("string", "daily_rewards_start_date", DateTime.UtcNow.Date.Ticks.ToString());
		run.SetPref("string", "daily_rewards_last_date", DateTime.UtcNow.Date.Ticks.ToString());
		return run;
	}

	[Fact]
	public void StoreListsProductsAndAnUnpaidPurchaseGrantsNothing()
	{
		using (GameRun run = new GameRun())
		{
			// The first screen, 0.6 s after opening, still shows loading, and a second later the
			// 12 products are listed. Buying item [1] shows Loading and then the failure, because
			// purchases are not approved here.
			string output = run.Run("click MessageWindow/okButton\nwait 1\nclick storeButton\nwait 0.6\nscreen\nwait 1\nscreen\nclick StoreItem(Clone)[1]/priceButton\nscreen\nwait 1\nscreen\n");
			Assert.Contains("loadingText: Loading", GameRun.After(output, "screen"));
			string page = GameRun.After(output, "screen", 2);
			Assert.Equal(12, Regex.Matches(page, @"\[storePage/scrollRect/content/StoreItem\(Clone\)\[\d+\]/priceButton\]").Count);
			Assert.Contains("descriptionText: 5 energy units\npriceText: 0.99", page);
			Assert.DoesNotContain("restoreButton", page);
			Assert.Contains("messageText: Loading", GameRun.After(output, "screen", 3));
			Assert.Contains("messageText: Purchase failed", GameRun.After(output, "screen", 4));
			// A failed purchase writes no energy at all.
			Assert.DoesNotContain("energy=", run.Prefs);
		}
	}

	/// <summary>
	/// The store stand-in set to approve, which only a test may do: the game is run in this
	/// process, fed the same commands.
	/// </summary>
	[Fact]
	public void ApprovedPurchasesGrantTheirGoods()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-store-" + Guid.NewGuid().ToString("N"));
		string previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// The variable is set before Engine.Reset and PlayerPrefs.Reload, so the in-process game
		// reads and writes the new folder.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		Engine.Reset();
		PlayerPrefs.Reload();
		UnityPurchasing.approvePurchases = true;
		Console.SetOut(output);
		try
		{
			Program.Run(new StringReader(@"
click MessageWindow/okButton
wait 1
click storeButton
wait 2
click StoreItem(Clone)[1]/priceButton
wait 1
screen
click MessageWindow/closeButton
click StoreItem(Clone)[10]/priceButton
wait 1
click MessageWindow/closeButton
click StoreItem(Clone)[0]/priceButton
wait 1
screen
"));
		}
		finally
		{
			// Everything is put back before any assert runs, so a failing assert cannot leave
			// purchases approved or Console redirected for later tests, which the assembly runs
			// one at a time.
			Console.SetOut(console);
			UnityPurchasing.approvePurchases = false;
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", previous);
		}
		try
		{
			string text = output.ToString();
			Assert.Contains("messageText: The purchase is successful", GameRun.After(text, "screen"));
			Assert.Contains("[storePage/scrollRect/content/StoreItem(Clone)[0]/priceButton] (not interactable)", GameRun.After(text, "screen", 2));
			string prefs = File.ReadAllText(Path.Combine(path, "prefs.txt"));
			Assert.Contains("int energy=8\n", prefs);
			Assert.Contains("int boost_step_count=26\n", prefs);
			Assert.Contains("int boost_time_count=26\n", prefs);
			Assert.Contains("int boost_color_count=26\n", prefs);
			Assert.Contains("int is_show_ads=0\n", prefs);
		}
		finally
		{
			// This reload comes after the variable was restored, so it points PlayerPrefs back at
			// the earlier data path before the folder is removed.
			PlayerPrefs.Reload();
			Directory.Delete(path, true);
		}
	}

	[Fact]
	public void DailyRewardsOpenOnTheFirstStartAndGiveEachDaysRewardOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("string", "session_key", SIGNED_IN_KEY);
			// With no reward dates set yet, the first start opens the calendar dated today and
			// stores day 0.
			string first = run.Run("screen\n");
			Assert.Contains("window: DailyRewardsWindow", first);
			Assert.Contains("dateStartText: start at: <color=#A7FF57>" + DateTime.UtcNow.ToString("dd.MM.yy") + "</color>", first);
			Assert.Contains("int daily_rewards_day=0\n", run.Prefs);

			// Moving the last date to yesterday makes a new day: day 1 is granted, a reward window
			// shows 1, and boost_step_count becomes 2.
			run.SetPref("string", "daily_rewards_last_date", DateTime.UtcNow.Date.AddDays(-1).Ticks.ToString());
			string second = run.Run("wait 2\nscreen\n");
			Assert.Contains("window: RewardWindow", second);
			Assert.Contains("titleText: Received:", second);
			Assert.Contains("rewardText: 1", second);
			Assert.Contains("rewardImage = rewardSprites1", second);
			Assert.Contains("int daily_rewards_day=1\n", run.Prefs);
			Assert.Contains("int boost_step_count=2\n", run.Prefs);

			// A third start on the same day opens nothing and keeps day 1.
			string third = run.Run("wait 2\nscreen\n");
			Assert.DoesNotContain("DailyRewardsWindow", third);
			Assert.Contains("int daily_rewards_day=1\n", run.Prefs);
		}
	}

	[Fact]
	public void DailyRewardDependsOnTheDay()
	{
		// Each row holds the stored day, a pref key and the expected count. An empty key means
		// that day gives no reward window and writes no boost or energy prefs. Each row gets a
		// fresh GameRun.
		foreach (string[] day in new[] { new[] { "1", "", "" }, new[] { "2", "boost_time_count", "2" }, new[] { "6", "energy", "4" } })
		{
			using (GameRun run = SignedIn())
			{
				run.SetPref("int", "daily_rewards_day", day[0]);
				run.SetPref("string", "daily_rewards_last_date", DateTime.UtcNow.Date.AddDays(-1).Ticks.ToString());
				string output = run.Run("wait 2.5\nscreen\n");
				Assert.Contains("window: DailyRewardsWindow", output);
				if (day[1].Length == 0)
				{
					Assert.DoesNotContain("window: RewardWindow", output);
					Assert.DoesNotMatch("boost|energy", run.Prefs);
				}
				else
				{
					Assert.Contains("window: RewardWindow", output);
					Assert.Contains("int " + day[1] + "=" + day[2] + "\n", run.Prefs);
				}
			}
		}
	}

	[Fact]
	public void ADayPastTheCalendarsLastCellGrantsNothingUntilTheNextCycle()
	{
		using (GameRun run = SignedIn())
		{
			// Day 24 with yesterday's date grants nothing and leaves the day unchanged. With 5
			// games played, the join-group message shows instead of the calendar.
			run.SetPref("int", "daily_rewards_day", "24");
			run.SetPref("string", "daily_rewards_last_date", DateTime.UtcNow.Date.AddDays(-1).Ticks.ToString());
			run.SetPref("int", "statistic_games_played_count", "5");
			string output = run.Run("wait 2.5\nscreen\n");
			Assert.DoesNotContain("DailyRewardsWindow", output);
			Assert.DoesNotMatch("boost|energy", run.Prefs);
			Assert.Contains("int daily_rewards_day=24\n", run.Prefs);
			Assert.Contains("messageText: Join our facebook group", output);
		}
	}

	[Fact]
	public void SettingsChangeTheAudioAndAreKeptAcrossStarts()
	{
		using (GameRun run = new GameRun())
		{
			string output = run.Run("click MessageWindow/okButton\nwait 1\nclick settingsButton\nwait 1\ntype musicSlider 0.2\ntype soundSlider 0.7\nclick muteCheckbox\nscreen\n");
			string settings = GameRun.After(output, "screen");
			Assert.Contains("audio: - volume 0.7 muted", settings);
			Assert.Contains("audio: menuMusicAudioClip volume 0.2 muted loop playing", settings);
			Assert.Contains("icon = onSprite", settings);

			// The second run's first screen is taken before the mute click, so it still shows
			// muted; the click after it writes audio_control_mute=0.
			string again = GameRun.After(run.Run("click MessageWindow/okButton\nwait 1\nclick settingsButton\nwait 1\nscreen\nclick muteCheckbox\nscreen\n"), "screen");
			Assert.Contains("musicSlider = 0.2", again);
			Assert.Contains("soundSlider = 0.7", again);
			Assert.Contains("icon = onSprite", again);
			Assert.Contains("audio: menuMusicAudioClip volume 0.2 muted loop playing", again);
			Assert.Contains("int audio_control_mute=0\n", run.Prefs);
		}
	}

	[Fact]
	public void PauseSchedulesRemindersAndResumeOrTheNextStartCancelsThem()
	{
		using (GameRun run = new GameRun())
		{
			// Without low energy, pause schedules only the one-day reminder, and resume cancels
			// that one.
			string output = run.Run("pause\nresume\n");
			Assert.DoesNotContain("Your energy is full", output);
			Assert.Matches(@"\[notification scheduled\] [^:\n]+: .* \(in 86400 s\)", output);
			Assert.Contains("[notifications cancelled] 1", output);

			// Energy 1 with its timestamp set to now adds the energy-full reminder, so pause
			// schedules two, and the next start cancels both.
			run.SetPref("int", "energy", "1");
			run.SetPref("string", "last_date_ticks_energy", DateTime.UtcNow.Ticks.ToString());
			output = run.Run("pause\n");
			Assert.Matches(@"\[notification scheduled\] [^:\n]+: Your energy is full! Adventures are waiting for you! \(in 2399 s\)", output);
			Assert.Equal(2, Regex.Matches(output, "notification scheduled").Count);
			Assert.Contains("[notifications cancelled] 2", run.Run("wait 1\n"));
		}
	}

	[Fact]
	public void JoinGroupThenRateAreOfferedOnceEach()
	{
		using (GameRun run = SignedIn())
		{
			// With seven games played, the group prompt comes first; accepting it opens the group
			// page and gives 3 energy.
			run.SetPref("int", "statistic_games_played_count", "7");
			string group = run.Run("screen\nclick MessageWindow/okButton\nwait 1\nscreen\n");
			Assert.Contains("messageText: Join our facebook group and get 3 energy points", GameRun.After(group, "screen"));
			Assert.Contains("[open url] https://www.facebook.com/groups/YOUR_GROUP_ID/?fref=ts", group);
			string reward = GameRun.After(group, "screen", 2);
			Assert.Contains("window: RewardWindow", reward);
			Assert.Contains("rewardText: 3", reward);
			Assert.Contains("int energy=6\n", run.Prefs);

			// The rate prompt follows on the next start, and once both flags are set, a third
			// start shows no message.
			string rate = run.Run("screen\nclick MessageWindow/okButton\nwait 1\n");
			Assert.Contains("messageText: If you like our game please rate it and leave a review on Google Play", rate);
			Assert.Matches(@"\[open url\] market://details\?id=com\.\w+\.\w+#details-reviews", rate);

			Assert.DoesNotContain("window: MessageWindow", run.Run("screen\n"));
			Assert.Contains("int is_join_group=1\n", run.Prefs);
			Assert.Contains("int is_rate_app=1\n", run.Prefs);
		}
	}

	[Fact]
	public void RussianLanguageShowsRussianTexts()
	{
		using (GameRun run = new GameRun(language: "Russian"))
		{
			string screen = run.Run("screen\n");
			Assert.Contains("messageText: Наше приложение собирает данные о никнейме и набранных очках.", screen);
			Assert.Contains("[loginWindow/loginVkButton] \"Войти через vk.com\"", screen);
			Assert.Contains("text: или введи имя", screen);
		}
	}

	[Fact]
	public void FpsCounterShowsAndTheCameraFitsThePhoneScreen()
	{
		using (GameRun run = new GameRun())
		{
			string screen = run.Run("wait 1\nscreen\n");
			Assert.Matches(@"gui: FPS: \d+\.\d\d", screen);
			Assert.Contains("camera: orthographic size 480, screen scale 1", screen);
		}
	}
}
