/*
 * Plays the classic mode by sending script commands (click, wait, screen, pause) either through
 * GameRun.Run, which runs a whole script, or through a live GameSession, whose Send returns output
 * while the test picks each move from the board it just read. Checks are string and regex matches
 * on the printed screen. Numbers are read with Number, boards with GameSession.Board or the local
 * Board, and moves are chosen by GameSession.Choose. All tests except the tutorial one set
 * is_tutorial_complete, so TO_CLASSIC reaches the game rather than the tutorial. Tests that start
 * the game more than once reuse one GameRun, so prefs and save.dat carry over between starts.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs: the classic (survival) game, its pause, save and continue, and its tutorial.
/// </summary>
public class ClassicGameTests
{
	/// <summary>
	/// Each wait gives the next window or scene time to appear; tests that continue a save change
	/// the final "wait 3" to "wait 1" so that the welcome-back message is still on screen when they
	/// read it.
	/// </summary>
	private const string TO_CLASSIC = "click MessageWindow/okButton\nwait 1\nclick playButton\nwait 1\nclick classicButton\nwait 3";

	/// <summary>
	/// Takes the first "name: number" match, so "stepsText: 1/21" gives 1 and "uiScore: -30" gives
	/// -30; when the name is missing, the empty group makes int.Parse throw and the test fails.
	/// </summary>
	private static int Number(string screen, string name)
	{
		return int.Parse(Regex.Match(screen, name + @": (-?\d+)").Groups[1].Value);
	}

	[Fact]
	public void ClassicPlayTakesChipsFinishesBoardsAndEndsWhenTimeIsUp()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			using (GameSession game = new GameSession(run))
			{
				game.Send(TO_CLASSIC.Split('\n'));
				string screen = game.Send("screen");
				Assert.Contains("scenes: Main, Game", screen);
				// The time line is in percent of the round, so the few seconds spent reaching the
				// game leave it just under 100.
				Assert.InRange(Number(screen, "uiTimeLine"), 95, 100);

				// One move: the chips it takes turn '#', ten points each, and its button closes.
				string[][] board = GameSession.Board(screen);
				char color = GameSession.Choose(board, screen);
				// Gain is the number of chips that colour takes, so the expected score is ten
				// times that.
				int gain = GameSession.Gain(board, color);
				screen = game.Send("click ColorButton_" + color, "wait 3", "screen");
				Assert.Contains("stepsText: 1/21", screen);
				Assert.Equal(10 * gain, Number(screen, "uiScore"));
				Assert.Contains("colours: ", screen);
				Assert.Contains(color + "#", screen.Substring(screen.IndexOf("colours: ")));
				Assert.True(Number(screen, "uiTimeLine") < 100);

				// The best move each time until the board is taken: the stage bonus and a new board.
				string stageEnd = string.Empty;
				// The 40-step cap stops the loop on a board that is never taken; the assert after
				// it then fails instead of the test hanging.
				for (int step = 0; step < 40 && !GameSession.IsTaken(GameSession.Board(screen)); step++)
				{
					board = GameSession.Board(screen);
					// stageEnd keeps the screen of the last move, because the steps counter is
					// reset to 0/21 once the new board comes.
					stageEnd = game.Send("click ColorButton_" + GameSession.Choose(board, screen), "wait 0.6", "screen");
					screen = stageEnd;
				}
				Assert.True(GameSession.IsTaken(GameSession.Board(screen)));
				// Within 21 steps: 320 points, then 3 seconds for each step left.
				int steps = Number(stageEnd, "stepsText");
				Assert.True(steps < 21, "the greedy player needed " + steps + " steps");
				Assert.Contains("text: Bonus points", game.Send("wait 2", "screen"));
				// For example, a board taken in 15 steps must show "Unused step time bonus (6)".
				Assert.Contains("text: Unused step time bonus (" + (21 - steps) + ")", game.Send("wait 1.2", "screen"));
				screen = game.Send("wait 1", "screen");
				Assert.False(GameSession.IsTaken(GameSession.Board(screen)));
				Assert.Contains("stepsText: 0/21", screen);

				// Time runs out: the end window, the local best score without a server, an ad and
				// the first achievement.
				string end = WaitForGameOver(game) + game.Send("wait 1.5", "screen");
				Assert.Contains("window: gameEndWindow", end);
				Assert.Contains("titleText: Time is up", end);
				Assert.Contains("nameText: Your best score", end);
				Assert.Contains("[ad] video shown", end);
				Assert.Contains("text: Discoverer", end);
			}
			// Read after the session is disposed, once the game has written its prefs.
			Assert.Contains("int statistic_games_played_count=1", run.Prefs);
		}
	}

	[Fact]
	public void MovesPastTwentyOneStepsCostThreeSecondsEach()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			using (GameSession game = new GameSession(run))
			{
				game.Send(TO_CLASSIC.Split('\n'));
				string screen = game.Send("screen");
				// Exactly 21 moves use up the allowed steps without any penalty; the 22nd move is
				// the first that costs time.
				for (int step = 0; step < 21; step++)
				{
					screen = game.Send("click ColorButton_" + GameSession.Choose(GameSession.Board(screen), screen, true), "wait 0.1", "screen");
				}
				Assert.Contains("stepsText: 21/21", screen);
				Assert.DoesNotContain("-3sec", screen);
				int before = Number(screen, "uiTimeLine");
				screen = game.Send("click ColorButton_" + GameSession.Choose(GameSession.Board(screen), screen, true), "wait 0.1", "screen");
				Assert.Contains("stepsText: 22/21", screen);
				Assert.Contains("text: -3sec", screen);
				// 3 of 120 seconds is 2.5% of the line.
				Assert.InRange(before - Number(screen, "uiTimeLine"), 2, 3);
			}
		}
	}

	[Fact]
	public void AchievementsEarnedTogetherPopUpOneAfterAnother()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			// Compared with the first test's setup, only this preset best score is new, and with
			// it a second achievement, Master, follows Discoverer.
			run.SetPref("int", "best_score", "8000");
			using (GameSession game = new GameSession(run))
			{
				game.Send(TO_CLASSIC.Split('\n'));
				string screen = WaitForGameOver(game);
				Assert.Contains("text: Discoverer", screen);
				Assert.DoesNotContain("text: Master", screen);
				// The second popup replaces the first, so Master only appears once Discoverer is
				// gone.
				screen = game.Send("wait 3.2", "screen");
				Assert.Contains("text: Master", screen);
				Assert.DoesNotContain("text: Discoverer", screen);
			}
		}
	}

	[Fact]
	public void PauseSavesTheGameAndTheNextStartContinuesOrDropsIt()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			// First start: one move, the pause window opened by its button, resume, a second move,
			// then an application pause that leaves save.dat behind.
			string first = run.Run(TO_CLASSIC + @"
click ColorButton_0
wait 1
click pauseButton
wait 1
screen
click resumeButton
wait 1
click ColorButton_5
wait 1
pause
wait 1
screen
");
			string pauseWindow = GameRun.After(first, "screen");
			Assert.Contains("window: gamePauseWindow", pauseWindow);
			Assert.Contains("bestScoreLabelText: Best Score", pauseWindow);
			// The second screen is taken after the application pause, so it shows the board and
			// score that were saved.
			string paused = GameRun.After(first, "screen", 2);
			Assert.Contains("window: gamePauseWindow", paused);
			Assert.True(File.Exists(Path.Combine(run.DataPath, "save.dat")));

			// Second start: the welcome-back message is read before okButton continues the saved
			// game.
			string resumed = run.Run(TO_CLASSIC.Replace("wait 3", "wait 1") + "\nscreen\nclick MessageWindow/okButton\nwait 3\nscreen\n");
			Assert.Contains("messageText: Welcome back! Want to finish up your last game?", GameRun.After(resumed, "screen"));
			string continued = GameRun.After(resumed, "screen", 2);
			Assert.Contains("scenes: Main, Game", continued);
			Assert.Equal(Board(paused), Board(continued));
			// The pause window shows the score as scoreText, while the game screen shows it as
			// uiScore.
			Assert.Equal(Number(paused, "scoreText"), Number(continued, "uiScore"));
			// The two moves of the first start are kept.
			Assert.Contains("stepsText: 2/21", continued);
			// Continuing removes the save, so a later start does not offer it again.
			Assert.False(File.Exists(Path.Combine(run.DataPath, "save.dat")));

			// Third start saves a one-move game; the fourth start cancels it and gets a fresh
			// board.
			run.Run(TO_CLASSIC + "\nclick ColorButton_0\nwait 1\npause\n");
			string dropped = run.Run(TO_CLASSIC.Replace("wait 3", "wait 1") + "\nclick MessageWindow/cancelButton\nwait 3\nscreen\n");
			Assert.Contains("stepsText: 0/21", GameRun.After(dropped, "screen"));
			Assert.False(File.Exists(Path.Combine(run.DataPath, "save.dat")));
		}
	}

	[Fact]
	public void TheStartStoneIsTakenFromTheStartSoABonusDoesNotCountItAgain()
	{
		// This seed deals a line bonus on the top row that colour 2 reaches on the first move.
		using (GameRun run = new GameRun(seed: 131))
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			string screen = run.Run(TO_CLASSIC + "\nclick ColorButton_2\nwait 1\nscreen\n");
			Assert.Contains("#V", screen);
			// The start stone counts as taken but earns nothing: with 5 cells marked '#', the
			// expected score is 10 × 4 = 40.
			Assert.Equal(10 * (GameSession.Board(screen).Sum(row => row.Count(cell => cell.StartsWith("#"))) - 1), Number(screen, "uiScore"));
		}
	}

	[Fact]
	public void AGameSavedBeforeItsFirstMoveContinuesFromTheStartStone()
	{
		using (GameRun run = new GameRun())
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			// Pauses right after entering the game, so the save holds a game with no moves.
			run.Run(TO_CLASSIC + "\npause\n");
			using (GameSession game = new GameSession(run))
			{
				game.Send(TO_CLASSIC.Replace("wait 3", "wait 1").Split('\n'));
				string screen = game.Send("click MessageWindow/okButton", "wait 3", "screen");
				screen = game.Send("click ColorButton_" + GameSession.Choose(GameSession.Board(screen), screen), "wait 1", "screen");
				Assert.Contains("stepsText: 1/21", screen);
				Assert.True(Number(screen, "uiScore") > 0);
			}
		}
	}

	/// <summary>
	/// Lets the time run out and returns the first screen with the end window.
	/// </summary>
	private static string WaitForGameOver(GameSession game)
	{
		// This wait returns no screen; polling then goes on in 0.2-second steps for up to 60
		// seconds more, and if the window never opens the last screen is returned and the caller's
		// asserts fail.
		string screen = game.Send("wait 110");
		for (int i = 0; i < 300 && !screen.Contains("window: gameEndWindow"); i++)
		{
			screen = game.Send("wait 0.2", "screen");
		}
		return screen;
	}

	private static string Board(string screen)
	{
		// Everything from "board:" to the end; a screen without a board makes IndexOf give -1, and
		// Substring throws.
		return screen.Substring(screen.IndexOf("board:"));
	}

	[Fact]
	public void TutorialWalksItsPagesAndHandsOverToTheGame()
	{
		using (GameRun run = new GameRun())
		{
			string script = TO_CLASSIC + "\nscreen\n";
			// The first screen comes before any click and screen n+1 follows the nth click; screen
			// 14 follows the last click plus a further 2-second wait.
			for (int page = 0; page < 12; page++)
			{
				script += "click tutorialPage/button\nwait 2\nscreen\n";
			}
			string output = run.Run(script + "wait 2\nscreen\n");
			string start = GameRun.After(output, "screen");
			Assert.Contains("scenes: Main, Tutorial", start);
			Assert.Contains("text: You start here", start);
			// Page 2 plays colour 3 from the start: the four stones of that corner are taken.
			Assert.Contains("stepsText: 1/21", GameRun.After(output, "screen", 3));
			Assert.Contains("text: Great! Try thinking over your steps to flip more stones", GameRun.After(output, "screen", 3));
			// The top row begins with the two taken stones and is followed by an untaken colour 2.
			Assert.StartsWith("board:\n  #   #   2", Board(GameRun.After(output, "screen", 3)));
			// Page 9 plays colour 0 into the firework: the other open stones of its colour change.
			string firework = GameRun.After(output, "screen", 10);
			Assert.Contains("text: Great! That was a “Magic Stick” bonus", firework);
			Assert.Contains("#F", firework);
			Assert.Contains("text: Tap to finish tutorial", GameRun.After(output, "screen", 12));
			Assert.Contains("scenes: Main, Game", GameRun.After(output, "screen", 14));
			// Finishing the tutorial stores the flag that the other tests set themselves.
			Assert.Contains("int is_tutorial_complete=1", run.Prefs);
		}
	}
}
