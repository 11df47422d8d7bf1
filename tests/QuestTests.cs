/*
 * Drives the game through scripted UI commands (clicks, waits, pause, screen dumps) and checks the
 * text of screens, the session log and the saved preferences. Each test seeds preferences with
 * QuestOpen so that quest 0 and the quest under test are open. It then either sends commands step
 * by step through a GameSession or runs one whole script through GameRun.Run and cuts the output
 * apart with GameRun.After. TO_MAP and Start bring a session from the first message window to the
 * map and into a quest. Play then repeats moves chosen by a strategy such as Greedy until a
 * condition on the screen text holds. Quest indices are zero-based: questItems1 is shown as "2"
 * and titled "Level 2".
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs: the quest map and quest play, the quest tutorials, the quest rules and energy.
/// </summary>
public class QuestTests
{
	/// <summary>
	/// The steps are separated by newlines so they can be split into separate Send arguments or
	/// joined into a Run script. Each click is followed by a wait so that the next button has
	/// appeared. One test swaps okButton for closeButton because its preferences open a different
	/// first window.
	/// </summary>
	private const string TO_MAP = "click MessageWindow/okButton\nwait 1\nclick playButton\nwait 1\nclick questButton\nwait 2";

	/// <summary>
	/// quest_open_0 is always set as well as the given index, so the map path works for any quest;
	/// with index 0 the same key is simply set twice.
	/// </summary>
	private static GameRun QuestOpen(int index)
	{
		GameRun run = new GameRun();
		run.SetPref("int", "quest_open_0", "1");
		run.SetPref("int", "quest_open_" + index, "1");
		return run;
	}

	/// <summary>
	/// Opens the quest from the map and starts it through its task window, without a boost.
	/// </summary>
	private static void Start(GameSession game, int index)
	{
		game.Send(TO_MAP.Split('\n'));
		game.Send("click questItems" + index, "wait 3", "click nextButton", "wait 1", "click cancelButton", "wait 2");
	}

	private static bool Ended(string screen)
	{
		// A win and a loss both count as the end, so Play loops that use this stop either way.
		return screen.Contains("window: questWinWindow") || screen.Contains("window: questLossWindow");
	}

	private static int Taken(string screen)
	{
		// Counts the board cells whose text starts with '#', which these tests treat as taken
		// chips; on the 8 by 8 board the result is 0 to 64.
		return GameSession.Board(screen).Sum(row => row.Count(cell => cell.StartsWith("#")));
	}

	[Fact]
	public void FirstQuestWalksItsTutorialToTheWinAndOpensTheNextQuest()
	{
		using (GameRun run = QuestOpen(0))
		{
			using (GameSession game = new GameSession(run))
			{
				// "screen" is appended so that the last response is the dump of the map.
				string map = game.Send(TO_MAP.Split('\n').Append("screen").ToArray());
				Assert.Contains("[questPage/questItems0] \"1\"", map);
				// questItems1 is absent because only quest 0 was opened.
				Assert.DoesNotContain("questItems1", map);
				Assert.Contains("energyText: 3", map);

				string screen = game.Send("click questItems0", "wait 3", "screen");
				Assert.Contains("window: questTaskWindow", screen);
				Assert.Contains("descriptionText: Finish 2 stages in 360 seconds", screen);
				// Starting the quest took energy from 3 to 2; the preference is read after a pause
				// and resume.
				game.Send("pause", "resume");
				Assert.Contains("int energy=2", run.Prefs);

				// Tap through the boost choice and the scripted moves until the stage is handed over.
				string[] pages = { "Tap to choose this booster", "Boosters are given", "If boosters finish", "Tap here to play", "You start here" };
				// Bounded to 40 taps so that a missing page cannot hang the test. Every page text
				// that appears is removed from the list, so an empty list means each page was seen
				// at least once, in any order.
				for (int i = 0; i < 40 && !screen.Contains("Flip another stones"); i++)
				{
					screen = game.Send("click tutorialPage/button", "wait 2", "screen");
					pages = pages.Where(page => !screen.Contains(page)).ToArray();
				}
				Assert.Empty(pages);
				// Checked in the whole log because the screens have moved on by now.
				Assert.Contains("stepsText: 0/23", game.Log.ToString());
				Assert.Contains("text: Great! That was a “Magic Stick” bonus", game.Log.ToString());
				game.Send("click tutorialPage/button", "wait 1");

				// The 1/2 score matches the "Finish 2 stages" task.
				screen = game.Play(GameSession.Greedy, s => s.Contains("Super! You finished one stage"));
				Assert.Contains("scoreText: 1/2", screen);
				// Four taps through the pages shown after the first stage; these screens are not
				// checked.
				for (int i = 0; i < 4; i++)
				{
					screen = game.Send("click tutorialPage/button", "wait 1", "screen");
				}
				screen = game.Play(GameSession.Greedy, Ended);
				Assert.Contains("window: questWinWindow", screen);
				Assert.Contains("titleText: Quest complete", screen);

				screen = game.Send("wait 3", "screen");
				Assert.Contains("starControls0 = star", screen);
				map = game.Send("click questWinWindow/nextButton", "wait 4", "click MessageWindow/okButton", "wait 1", "screen");
				Assert.Contains("page: questPage", map);
				// A finished quest is listed with no quoted label, unlike the newly opened quest 1
				// shown as "2".
				Assert.Contains("[questPage/questItems0]\n", map);
				Assert.Contains("[questPage/questItems1] \"2\"", map);
				game.Send("quit");
			}
			// Quitting saves the quest's stars as 1, 2 or 3.
			Assert.Matches("int quest_stars_0=[123]", run.Prefs);
		}
	}

	[Fact]
	public void QuestWithoutTutorialTakesBoostChoicePausesRestartsAndIsLostWhenTimeIsUp()
	{
		using (GameRun run = QuestOpen(1))
		{
			// With no step boosts left, choosing boostButton0 leaves okButton disabled, while
			// boostButton1 enables it.
			run.SetPref("int", "boost_step_count", "0");
			using (GameSession game = new GameSession(run))
			{
				game.Send(TO_MAP.Split('\n'));
				string screen = game.Send("click questItems1", "wait 3", "screen");
				Assert.Contains("titleText: Level 2", screen);
				Assert.Contains("tipText: ", screen);

				screen = game.Send("click nextButton", "wait 1", "click boostButton0", "screen");
				Assert.Contains("window: boostSelectWindow", screen);
				Assert.Contains("boostCounts0: 0", screen);
				Assert.Contains("[boostSelectWindow/okButton] (not interactable)", screen);
				Assert.Contains("button okButton is not interactable", game.Send("click okButton"));
				Assert.DoesNotContain("(not interactable)", game.Send("click boostButton1", "screen"));

				screen = game.Send("click cancelButton", "wait 2", "screen");
				Assert.DoesNotContain("window:", screen);
				Assert.Contains("stepsText: 0/21", screen);
				screen = game.Send("click pauseButton", "wait 1", "screen");
				Assert.Contains("window: questPauseWindow", screen);
				// The time line is read while the game is paused. It must stay the same after 5
				// paused seconds and change after 5 seconds of play.
				int line = int.Parse(Regex.Match(screen, @"uiTimeLine: (\d+)").Groups[1].Value);
				screen = game.Send("wait 5", "screen");
				Assert.Contains("uiTimeLine: " + line + "%", screen);
				screen = game.Send("click resumeButton", "wait 5", "screen");
				Assert.DoesNotContain("window: questPauseWindow", screen);
				Assert.DoesNotContain("uiTimeLine: " + line + "%", screen);

				screen = game.Send("click pauseButton", "wait 1", "click restartButton", "wait 1", "screen");
				Assert.Contains("messageText: Do you want to start level again?", screen);
				screen = game.Send("click MessageWindow/okButton", "wait 2", "screen");
				Assert.Contains("window: questTaskWindow", screen);

				// Restarting went back to the task window. This time the quest is started without
				// a boost and left idle for 125 seconds, which runs out its clock.
				screen = game.Send("click nextButton", "wait 1", "click cancelButton", "wait 125", "screen");
				Assert.Contains("window: questLossWindow", screen);
				Assert.Contains("descriptionText: Time is up", screen);
				Assert.Contains("tipText: Try to use «+time» booster", screen);
				game.Send("quit");
			}
			// Energy went from 3 to 1: one unit for the start and one for the restart.
			Assert.Contains("int energy=1", run.Prefs);
			Assert.DoesNotContain("int boost_time_count=0", run.Prefs);
		}
	}

	/// <summary>
	/// White may be pressed once a stage in quest 14, and red must end each board in quest 17:
	/// pressing the colour whenever it takes something breaks both.
	/// </summary>
	[Fact]
	public void TheClockWaitsForTheTaskWindowAndTheBoostChoice()
	{
		using (GameRun run = QuestOpen(1))
		{
			// 30 seconds are spent on the task window, yet the time line is still full 0.1 seconds
			// after the quest starts. The clock therefore runs only once play begins.
			string output = run.Run(TO_MAP + "\nclick questItems1\nwait 30\nclick nextButton\nwait 1\nclick cancelButton\nwait 0.1\nscreen\n");
			Assert.Contains("uiTimeLine: 100%", GameRun.After(output, "screen"));
		}
	}

	[Fact]
	public void ColourRulesLoseTheQuestWhenBroken()
	{
		// Each rule gives a zero-based quest index, the colour button that Prefer favours and the
		// loss text that breaking the rule shows.
		foreach (Tuple<int, char, string> rule in new[]
		{
			Tuple.Create(13, '2', "You used the white color more than once in the stage"),
			Tuple.Create(16, '0', "You finished the stage not with red color")
		})
		{
			using (GameRun run = QuestOpen(rule.Item1))
			using (GameSession game = new GameSession(run))
			{
				Start(game, rule.Item1);
				string screen = game.Play(GameSession.Prefer(rule.Item2), Ended);
				Assert.Contains("descriptionText: " + rule.Item3, screen);
				if (rule.Item1 == 13)
				{
					// Play stops at the end, so exactly two presses of white means the second
					// press lost the quest.
					Assert.Equal(2, Regex.Matches(game.Log.ToString(), "> click ColorButton_2").Count);
				}
			}
		}
	}

	[Fact]
	public void MineWhoseCountRunsOutLoses()
	{
		using (GameRun run = QuestOpen(41))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 41);
			string screen = game.Send("screen");
			// Finds a mine cell such as "3M5" and captures its count, 5. The loss screen must then
			// show "stepsText: 5/", which ties the loss to that count running out.
			Match mine = Regex.Match(screen, @"\dM(\d+)");
			Assert.True(mine.Success, "no mine on the board");
			screen = game.Play((board, s) => GameSession.Choose(board, s, true), Ended);
			Assert.Contains("descriptionText: You didn't neutralize the minestone", screen);
			Assert.Contains("stepsText: " + mine.Groups[1].Value + "/", screen);
		}
	}

	[Fact]
	public void ReverseChipsFlipsFiveTakenChipsBackOncePastHalfTheBoard()
	{
		using (GameRun run = QuestOpen(37))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 37);
			string screen = game.Send("screen");
			// Plays greedy moves until more than 32 of the 64 cells are taken, which is past half
			// the board.
			while (Taken(screen) <= 32)
			{
				screen = game.Send("click ColorButton_" + GameSession.Greedy(GameSession.Board(screen), screen), "wait 0.4", "screen");
			}
			string[][] before = GameSession.Board(screen);
			screen = game.Send("click ColorButton_" + GameSession.Greedy(before, screen), "wait 0.4", "screen");
			string[][] after = GameSession.Board(screen);
			// Cell i is read at row i / 8 and column i % 8; for example, i = 19 is row 2, column
			// 3. The count covers cells that were "#" before the move and are something else after
			// it.
			int reopened = Enumerable.Range(0, 64).Count(i => before[i / 8][i % 8] == "#" && after[i / 8][i % 8] != "#");
			Assert.Equal(5, reopened);
		}
	}

	[Fact]
	public void CollectKeysPutsAKeyOnEachListedStage()
	{
		using (GameRun run = QuestOpen(17))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 17);
			string screen = game.Send("screen");
			Assert.Contains("scoreText: 0/3", screen);
			// Only the text from "board:" on is searched, so that a K elsewhere on the screen is
			// not counted.
			Assert.Single(Regex.Matches(screen.Substring(screen.IndexOf("board:")), "K"));
			screen = game.Play(GameSession.Greedy, s => s.Contains("scoreText: 1/3"));
			Assert.Contains("text: You found the key", game.Log.ToString());
			// Stage 1 is not listed, so its board has no key.
			screen = game.Play(GameSession.Greedy, s => GameSession.IsTaken(GameSession.Board(s)));
			screen = game.Send("wait 4", "screen");
			Assert.Contains("scoreText: 1/3", screen);
			Assert.DoesNotContain("K", screen.Substring(screen.IndexOf("board:")));
		}
	}

	[Fact]
	public void ChainTaskCountsMovesInARowThatTakeEnoughChips()
	{
		using (GameRun run = QuestOpen(21))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 21);
			string screen = game.Send("screen");
			Assert.Contains("scoreLabelText: chain", screen);
			screen = game.Play(GameSession.Greedy, s => s.Contains("scoreText: 1/3"));
			string[][] board = GameSession.Board(screen);
			// Picks a colour that would take nothing and that appears with no '#' after it on the
			// screen. Pressing it breaks the chain, and the score drops from 1/3 to 0/3.
			char none = "01234567".First(c => GameSession.Gain(board, c) == 0 && !screen.Contains("colours: " + c + "#") && !screen.Contains(" " + c + "#"));
			screen = game.Send("click ColorButton_" + none, "wait 0.4", "screen");
			Assert.Contains("scoreText: 0/3", screen);
			screen = game.Play(GameSession.Greedy, Ended);
			Assert.Contains("window: questWinWindow", screen);
			Assert.Contains("scoreText: 3/3", screen);
		}
	}

	/// <summary>
	/// The texts shown after a board is finished in fewer steps than the limit: the stage message,
	/// the score bonus and the time bonus, each for a second.
	/// </summary>
	private static string StageEnd(GameSession game)
	{
		string screen = game.Play(GameSession.Greedy, s => GameSession.IsTaken(GameSession.Board(s)));
		// Requires fewer steps than the limit, because the bonus texts in the summary are only
		// shown then. The three screens fall 0.3, 1.5 and 2.7 seconds after the board is taken.
		Match steps = Regex.Match(screen, @"stepsText: (\d+)/(\d+)");
		Assert.True(int.Parse(steps.Groups[1].Value) < int.Parse(steps.Groups[2].Value), "the board took " + steps.Value);
		return game.Send("wait 0.3", "screen", "wait 1.2", "screen", "wait 1.2", "screen");
	}

	[Fact]
	public void BonusTimeRulesChangeTheStageEndTimeBonus()
	{
		using (GameRun run = QuestOpen(1))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 1);
			// Quest 1 adds time for unused steps.
			Assert.Matches(@"text: Unused step time bonus \(\d+\)\ntopText: \+\d+ seconds", StageEnd(game));
		}
		using (GameRun run = QuestOpen(14))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 14);
			string end = StageEnd(game);
			// Quest 14 gives points instead of the time bonus.
			Assert.Contains("text: Bonus points", end);
			Assert.DoesNotContain("Unused step", end);
		}
		using (GameRun run = QuestOpen(24))
		using (GameSession game = new GameSession(run))
		{
			Start(game, 24);
			// Quest 24 opens with three tutorial pages to tap through.
			for (int i = 0; i < 3; i++)
			{
				game.Send("click tutorialPage/button", "wait 0.5");
			}
			string end = StageEnd(game);
			Assert.Contains("text: Stage finished", end);
			// Quest 24 shows the unused step bonus in red and takes seconds away.
			Assert.Matches(@"text: Unused step time bonus \(\d+\) \(#FF0000\)\ntopText: -\d+ seconds", end);
		}
	}

	/// <summary>
	/// Opens quest 2 from the map and starts it with the boost of that button.
	/// </summary>
	private static string Boosted(int boost)
	{
		// Ends with a newline so that it can be joined with other script lines.
		return "click questItems1\nwait 3\nclick nextButton\nwait 1\nclick boostButton" + boost + "\nclick boostSelectWindow/okButton\n";
	}

	[Fact]
	public void BoostsAddStepsAddTimeOrRemoveAColourAndSpendOneEach()
	{
		using (GameRun run = QuestOpen(1))
		{
			// Leaves a quest through the pause menu and confirms, which returns to the map for the
			// next boosted start.
			string back = "click pauseButton\nclick menuButton\nwait 3\nclick MessageWindow/okButton\n";
			// Boosts are tried in this order: steps (0), colour (2) and time (1). Screens 1 to 4
			// are read in that order, and the time boost gets two screens.
			string output = run.Run(TO_MAP + "\n" + Boosted(0) + "wait 4\nscreen\n" + back + Boosted(2) + "wait 4\nscreen\n" + back + Boosted(1) + "wait 126\nscreen\nwait 30\nscreen\n");
			// 23 against the 21 steps shown without a boost, so the step boost adds 2.
			Assert.Contains("stepsText: 0/23", GameRun.After(output, "screen"));
			string color = GameRun.After(output, "screen", 2);
			Assert.Contains("colours: 0 1 2 3 4 5 6 7#", color);
			// A board line starts with a newline and two spaces. The pattern finds a 7 as the 2nd
			// to 8th cell of a line, so a match would mean the removed colour 7 is still on the
			// board.
			Assert.DoesNotMatch(@"\n  (\S+\s+){1,7}7", color.Substring(color.IndexOf("board:")));
			// After 126 seconds the quest has not been lost, unlike the unboosted run lost after
			// 125; 30 seconds later it is.
			Assert.DoesNotContain("window: questLossWindow", GameRun.After(output, "screen", 3));
			Assert.Contains("descriptionText: Time is up", GameRun.After(output, "screen", 4));
			// All three boost counts end at 0 after one use each.
			Assert.Contains("int boost_step_count=0", run.Prefs);
			Assert.Contains("int boost_color_count=0", run.Prefs);
			Assert.Contains("int boost_time_count=0", run.Prefs);
		}
	}

	[Fact]
	public void WithoutEnergyTheEnergyWindowOffersVideoAndStore()
	{
		using (GameRun run = QuestOpen(0))
		{
			run.SetPref("int", "energy", "0");
			// The energy timer is set to start now, so it shows just under 20 minutes, 19:5x.
			run.SetPref("string", "last_date_ticks_energy", DateTime.UtcNow.Ticks.ToString());
			// The quest tapped again while the window is open: one video still gives one energy.
			string output = run.Run(TO_MAP + @"
screen
click questItems0
wait 1
screen
click questItems0
wait 1
click videoButton
wait 1
screen
click questItems0
wait 3
screen
");
			Assert.Contains("energyText: 0", GameRun.After(output, "screen"));
			Assert.Matches(@"timerText: next in 19:5\d", GameRun.After(output, "screen"));
			string window = GameRun.After(output, "screen", 2);
			Assert.Contains("window: EnergyWindow", window);
			Assert.Contains("titleText: Energy off", window);
			// The video gives one unit even though the quest was tapped a second time while the
			// window was open. The next tap then opens the quest scene.
			Assert.Contains("[ad] rewardedVideo shown", output);
			string after = GameRun.After(output, "screen", 3);
			Assert.DoesNotContain("window: EnergyWindow", after);
			Assert.Contains("energyText: 1", after);
			Assert.Contains("scenes: Main, Quest", GameRun.After(output, "screen", 4));
		}
		using (GameRun run = QuestOpen(0))
		{
			run.SetPref("int", "energy", "0");
			run.SetPref("string", "last_date_ticks_energy", DateTime.UtcNow.Ticks.ToString());
			string output = run.Run(TO_MAP + "\nclick questItems0\nwait 1\nclick storeButton\nwait 2\nscreen\n");
			Assert.Contains("page: storePage", GameRun.After(output, "screen"));
		}
		using (GameRun run = QuestOpen(1))
		{
			// Restarted twice without energy, then to the store, where the group prompt gives
			// energy, and back: the quest spends the energy it could not spend before.
			run.SetPref("int", "energy", "1");
			run.SetPref("string", "last_date_ticks_energy", DateTime.UtcNow.Ticks.ToString());
			// These preferences set up the store's group message. They also open a different first
			// window, which is closed with closeButton.
			run.SetPref("string", "session_key", "0123456789abcdef0123456789abcdef");
			run.SetPref("string", "daily_rewards_start_date", DateTime.UtcNow.Date.Ticks.ToString());
			run.SetPref("string", "daily_rewards_last_date", DateTime.UtcNow.Date.Ticks.ToString());
			run.SetPref("int", "statistic_games_played_count", "5");
			string output = run.Run(TO_MAP.Replace("okButton", "closeButton") + @"
click questItems1
wait 3
click nextButton
wait 1
click cancelButton
wait 2
click pauseButton
wait 1
click restartButton
wait 1
click MessageWindow/okButton
wait 2
click restartButton
wait 1
click MessageWindow/okButton
wait 2
click EnergyWindow/storeButton
wait 3
screen
click MessageWindow/okButton
wait 2
click storePage/backButton
wait 4
screen
");
			string store = GameRun.After(output, "screen");
			Assert.Contains("scenes: Main, Menu\n", store);
			Assert.Contains("messageText: Join our facebook group and get 3 energy points", store);
			Assert.Contains("window: boostSelectWindow", GameRun.After(output, "screen", 2));
			// Energy is 1 at the start. Starting spends it and leaves 0, so both restarts fail.
			// The group prompt adds 3, and on returning the quest spends one, which leaves 2.
			Assert.Contains("int energy=2\n", run.Prefs);
		}
	}

	[Fact]
	public void EnergyComesBackOneUnitPerTwentyMinutes()
	{
		using (GameRun run = QuestOpen(0))
		{
			run.SetPref("int", "energy", "0");
			// 45 minutes hold two full 20-minute spans, so energy is 2. The timer then shows
			// almost 20 minutes to the next unit, not the 15 minutes left of the third span.
			run.SetPref("string", "last_date_ticks_energy", (DateTime.UtcNow.Ticks - TimeSpan.FromMinutes(45).Ticks).ToString());
			string map = GameRun.After(run.Run(TO_MAP + "\nscreen\n"), "screen");
			Assert.Contains("energyText: 2", map);
			Assert.Matches(@"timerText: next in 19:5\d", map);
		}
	}
}
