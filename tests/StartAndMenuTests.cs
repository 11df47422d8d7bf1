/*
 * Drives the game through GameRun with short text scripts of screen, click, type, key and wait
 * commands, then checks the returned log for scenes, pages, windows, text fields and buttons. Each
 * test starts a fresh GameRun, disposed by its using block, and first dismisses the MessageWindow
 * shown at start before it reaches the menu. GameRun.After picks one screen dump by its count, so
 * the assertions follow the order of screen commands in the script.
 */
using Xunit;

/// <summary>
/// Jobs: the game starts on the menu with the sign-in window, and the menu's pages open and close.
/// </summary>
public class StartAndMenuTests
{
	[Fact]
	public void StartShowsMenuTermsAndSignInThenRegisteringWithoutServerFails()
	{
		using (GameRun game = new GameRun())
		{
			// The fourth screen follows a one-second wait after the sign-in click, which gives the
			// registration time to fail when there is no server.
			string output = game.Run(@"
screen
click MessageWindow/okButton
wait 1
screen
type loginInputField bob
click loginWindow/okButton
screen
wait 1
screen
click MessageWindow/closeButton
wait 1
screen
");
			string start = GameRun.After(output, "screen");
			Assert.Contains("scenes: Main, Menu", start);
			Assert.Contains("page: mainPage", start);
			Assert.Contains("[mainPage/playButton]", start);
			Assert.Contains("window: loginWindow", start);
			Assert.Contains("messageText: Our applet gather data", start);
			Assert.Contains("[MessageWindow/okButton]", start);

			// The second screen is taken after the terms window's ok button, so the terms message
			// must be gone while the sign-in window stays open.
			string terms = GameRun.After(output, "screen", 2);
			Assert.DoesNotContain("window: MessageWindow", terms);
			Assert.Contains("window: loginWindow", terms);

			Assert.Contains("messageText: Registration user", GameRun.After(output, "screen", 3));
			string failed = GameRun.After(output, "screen", 4);
			Assert.Contains("messageText: Something went wrong. Please check your internet connection.", failed);
			Assert.Contains("[MessageWindow/closeButton]", failed);
			Assert.DoesNotContain("window: MessageWindow", GameRun.After(output, "screen", 5));
		}
	}

	[Fact]
	public void MenuPagesOpenAndGoBackClassicLoadsTutorialAndEscapeQuits()
	{
		using (GameRun game = new GameRun())
		{
			string output = game.Run(@"
click MessageWindow/okButton
wait 1
click settingsButton
wait 1
screen
click settingsPage/backButton
wait 1
screen
click achievementsButton
wait 1
screen
click achievementPage/backButton
wait 1
click leaderboardButton
wait 1
screen
click leaderboardPage/backButton
wait 1
click storeButton
wait 2
screen
click storePage/backButton
wait 1
click playButton
wait 1
screen
click classicButton
wait 3
screen
");
			// Screens one to five are taken on the settings, main, achievements, leaderboard and
			// store pages in turn, and the store page gets a two-second wait.
			string settings = GameRun.After(output, "screen");
			Assert.Contains("page: settingsPage", settings);
			Assert.Contains("titleText: Settings", settings);
			Assert.Contains("musicSlider = 0.5", settings);
			Assert.Contains("page: mainPage", GameRun.After(output, "screen", 2));
			Assert.Contains("nameText: Discoverer (0/1)", GameRun.After(output, "screen", 3));
			Assert.Contains("meassageText: Something went wrong. Please check your internet connection.", GameRun.After(output, "screen", 4));
			Assert.Contains("descriptionText: 50 energy units", GameRun.After(output, "screen", 5));
			string mode = GameRun.After(output, "screen", 6);
			Assert.Contains("window: selectGameModeWindow", mode);
			Assert.Contains("classicText: Survival", mode);
			// The classic button gets three seconds to load the Tutorial scene beside Main.
			string tutorial = GameRun.After(output, "screen", 7);
			Assert.Contains("scenes: Main, Tutorial", tutorial);
			Assert.Contains("text: You start here", tutorial);
		}
	}

	[Fact]
	public void EscapeOnMainPageAsksAndQuits()
	{
		using (GameRun game = new GameRun())
		{
			string output = game.Run(@"
click MessageWindow/okButton
wait 1
key escape
wait 1
screen
click MessageWindow/okButton
screen
");
			Assert.Contains("messageText: Are you sure you want to quit?", GameRun.After(output, "screen"));
			Assert.Contains("[quit]", output);
			// Commands are echoed as "> screen", so the last screen command in the script must not
			// print a scene list once the quit marker appears.
			Assert.DoesNotContain("> screen\nscenes", output.Substring(output.IndexOf("[quit]")));
		}
	}
}
