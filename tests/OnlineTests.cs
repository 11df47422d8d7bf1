/*
 * Each test starts a Server on a loopback port the OS reports as free, seeds or inspects its users
 * directly through server.Users, and runs the game against it with typed scripts through GameRun.
 * Results are checked three ways: the screens printed after each screen command, picked by
 * occurrence with GameRun.After; the server's User records; and the prefs file the game writes.
 * Dispose stops the server, and tests that need no server, or a differently built one, dispose it
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

/// <summary>
/// Jobs against the game server stand-in: register, sign in, settings sign-in and log-out,
/// session renewal, achievements, leaderboard and the uploads after a game. The server runs in
/// the test on a free loopback port.
/// </summary>
public sealed class OnlineTests : IDisposable
{
	/// <summary>
	/// Accepts the first message, types the login bob and confirms. TO_SETTINGS then closes the
	/// daily rewards window that a sign-in opens and enters settings.
	/// </summary>
	private const string REGISTER = "click MessageWindow/okButton\nwait 1\ntype loginInputField bob\nclick loginWindow/okButton\nwait 2\n";
	private const string TO_SETTINGS = REGISTER + "click DailyRewardsWindow/backButton\nwait 1\nclick settingsButton\nwait 1\n";
	private readonly string url;
	private readonly Server server;

	public OnlineTests()
	{
		// Binding port 0 makes the OS choose a free port. The probe is stopped so the Server can
		// bind that port; the game gets the URL without the trailing slash and the Server gets it
		// with one.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port;
		server = new Server(url + "/");
	}

	public void Dispose()
	{
		server.Dispose();
	}

	/// <summary>
	/// Registers through the server's own users.registration action, takes the last user in All as
	/// the new one and sets its score, so other players exist before the game starts.
	/// </summary>
	private User Registered(string login, int score)
	{
		server.Users.Run("users.registration", new Dictionary<string, string>() { { "login", login } });
		User user = server.Users.All.Last();
		user.score = score;
		return user;
	}

	private User FacebookAccount()
	{
		string error;
		// SignIn returns a session key, which BySession turns back into its User so the test can
		// set that account's data.
		return server.Users.BySession(server.Users.SignIn("fb", null, out error));
	}

	[Fact]
	public void RegisterChecksTheNameAndSignsInWithDailyRewards()
	{
		// Seeds the name the second attempt uses, so that attempt meets an existing login.
		Registered("taken", 0);
		using (GameRun run = new GameRun(url))
		{
			// There are three attempts: an empty login, the seeded name taken, then bob. Each is
			// followed by screen, which is why the asserts read the first, second and third
			// screens.
			string output = run.Run(@"
click MessageWindow/okButton
wait 1
click loginWindow/okButton
wait 1
screen
click MessageWindow/closeButton
type loginInputField taken
click loginWindow/okButton
wait 1
screen
click MessageWindow/closeButton
type loginInputField bob
click loginWindow/okButton
wait 2
screen
");
			Assert.Contains("messageText: User incorrect login", GameRun.After(output, "screen"));
			Assert.Contains("messageText: User login already exists", GameRun.After(output, "screen", 2));
			string signedIn = GameRun.After(output, "screen", 3);
			Assert.DoesNotContain("window: loginWindow", signedIn);
			Assert.DoesNotContain("window: MessageWindow", signedIn);
			Assert.Contains("window: DailyRewardsWindow", signedIn);
			User bob = server.Users.All.Single(u => u.login == "bob");
			Assert.Contains("string session_key=" + bob.sessionKey + "\n", run.Prefs);
			Assert.Equal(32, bob.sessionKey.Length);
			Assert.Contains("int id=" + bob.id + "\n", run.Prefs);
		}
	}

	[Fact]
	public void SignInWithFacebookLoadsProfileAchievementsAndQuestStars()
	{
		User account = FacebookAccount();
		account.score = 4200;
		account.achievements.Add("Discoverer");
		// Quest stars come from the server's quests array, so quests[1] = 2 shows up as
		// quest_stars_1=2 and opens that quest.
		account.quests[0] = 3;
		account.quests[1] = 2;
		using (GameRun run = new GameRun(url))
		{
			string output = run.Run("click MessageWindow/okButton\nwait 1\nclick loginWindow/loginFbButton\nwait 1\nscreen\n");
			Assert.Contains("messageText: Congratulations, you have sucesfully entered social network profile", GameRun.After(output, "screen"));
			Assert.DoesNotContain("window: loginWindow", GameRun.After(output, "screen"));
			string prefs = run.Prefs;
			Assert.Contains("string session_key=" + account.sessionKey + "\n", prefs);
			Assert.Contains("string name=Facebook Player\n", prefs);
			Assert.Contains("int best_score=4200\n", prefs);
			Assert.Contains("int achievement_complete_Discoverer=1\n", prefs);
			Assert.Contains("int quest_stars_1=2\n", prefs);
			Assert.Contains("int quest_open_1=1\n", prefs);
		}
	}

	[Fact]
	public void SettingsLinkVkToTheUnnamedProfileThenLogOut()
	{
		using (GameRun run = new GameRun(url, "Russian"))
		{
			string output = run.Run(TO_SETTINGS + @"
screen
click settingsPage/loginVkButton
wait 1
screen
click MessageWindow/closeButton
wait 1
screen
click settingsPage/loginFbButton
wait 1
screen
click MessageWindow/okButton
wait 1
screen
");
			Assert.Contains("[settingsPage/loginVkButton] \"Войти через vk.com\"", GameRun.After(output, "screen"));
			Assert.Contains("messageText: Вход под аккаунтом социальной сети выполнен успешно", GameRun.After(output, "screen", 2));
			User bob = server.Users.All.Single(u => u.login == "bob");
			// bob stays a single user on the server and takes the linked social account's name.
			Assert.Equal("VK Player", bob.name);
			string named = GameRun.After(output, "screen", 3);
			Assert.Contains("[settingsPage/loginFbButton] \"Выйти из профиля\"", named);
			Assert.DoesNotContain("loginVkButton", named);
			// Logging out asks first; confirming returns to the login window and leaves
			// session_key empty in prefs.
			Assert.Contains("messageText: Ты не сможешь восстановить свой прогресс", GameRun.After(output, "screen", 4));
			Assert.Contains("window: loginWindow", GameRun.After(output, "screen", 5));
			Assert.Contains("string session_key=\n", run.Prefs);
		}
	}

	[Fact]
	public void LinkingAnAccountOfAnotherProfileAsksFirst()
	{
		// A separate social account exists before bob registers, so linking it from bob's settings
		// asks before switching. After the ok, the prefs hold that account's key.
		User account = FacebookAccount();
		using (GameRun run = new GameRun(url))
		{
			string output = run.Run(TO_SETTINGS + @"
click settingsPage/loginFbButton
wait 1
screen
click MessageWindow/okButton
wait 1
screen
");
			Assert.Contains("messageText: Dear players! Please note that if you are already using this profile on the other device", GameRun.After(output, "screen"));
			Assert.Contains("messageText: Congratulations, you have sucesfully entered social network profile", GameRun.After(output, "screen", 2));
			Assert.Contains("string session_key=" + account.sessionKey + "\n", run.Prefs);
		}
	}

	[Fact]
	public void AnExpiredSocialTokenFailsTheLadderAndIsRenewedThroughTheSameAccount()
	{
		// The shared server is stopped so that a Server built with a one-second TimeSpan can take
		// the same URL. The 1.5 s sleep below outlasts that second.
		server.Dispose();
		using (Server expiring = new Server(url + "/", TimeSpan.FromSeconds(1)))
		using (GameRun run = new GameRun(url))
		{
			run.SetPref("int", "is_tutorial_complete", "1");
			run.Run("click MessageWindow/okButton\nwait 1\nclick loginWindow/loginFbButton\nwait 1\n");
			string key = expiring.Users.All.Single().sessionKey;
			Thread.Sleep(1500);
			// A classic game is played out, and uploading its results with the stale key leaves
			// is_access_token_valid=0.
			run.Run("click playButton\nwait 1\nclick classicButton\nwait 3\nclick ColorButton_0\nwait 126\n");
			Assert.Contains("int is_access_token_valid=0\n", run.Prefs);

			// The next start shows the expired-session message. Confirming it signs in again, and
			// the prefs end with the same key as before, so renewal keeps the same account.
			string output = run.Run("screen\nclick MessageWindow/okButton\nwait 1\nscreen\n");
			Assert.Contains("messageText: Session key expired, please log in again", GameRun.After(output, "screen"));
			Assert.DoesNotContain("window: MessageWindow", GameRun.After(output, "screen", 2));
			Assert.Contains("int is_access_token_valid=1\n", run.Prefs);
			Assert.Contains("string session_key=" + key + "\n", run.Prefs);
		}
	}

	[Fact]
	public void AchievementsPageShowsTheServersAndProgressCounts()
	{
		using (GameRun run = new GameRun(url))
		{
			run.Run(REGISTER);
			// Bomber is added on the server only after registration, so the page must take it from
			// the server, and the game then marks it synced.
			server.Users.All.Single(u => u.login == "bob").achievements.Add("Bomber");
			run.SetPref("int", "statistic_games_played_count", "1");
			run.SetPref("int", "achievement_complete_Discoverer", "1");
			string output = run.Run("click achievementsButton\nwait 1.5\nscreen\n");
			string page = GameRun.After(output, "screen");
			Assert.Equal(28, Regex.Matches(page, "descriptionText: ").Count);
			Assert.Contains("nameText: Bomber\n", page);
			Assert.Contains("nameText: Blacksmith (1/100)\n", page);
			// There are two active icons: Bomber from the server and Discoverer from the local
			// prefs. The games-played count of 1 shows as Blacksmith (1/100).
			Assert.Equal(2, Regex.Matches(page, "iconImage = iconActiveSprite").Count);
			Assert.Contains("int achievement_sync_Bomber=1\n", run.Prefs);
		}
	}

	[Fact]
	public void LeaderboardUploadsTheBestScoreAndListsBestFirst()
	{
		for (int i = 1; i <= 14; i++)
		{
			Registered("player" + i, i * 100);
		}
		using (GameRun run = new GameRun(url))
		{
			run.Run(REGISTER);
			run.SetPref("int", "best_score", "950");
			string page = GameRun.After(run.Run("click leaderboardButton\nwait 1.5\nscreen\n"), "screen");
			Assert.Equal(950, server.Users.All.Single(u => u.login == "bob").score);
			Assert.Equal(13, Regex.Matches(page, "positionText: ").Count);
			Assert.StartsWith("nameText: player14\nscoreText: 1400", page.Substring(page.IndexOf("nameText: ")));
			// Five players score above 950 (1000 to 1400), so bob is sixth, and his row carries
			// the highlight colour.
			Assert.Contains("positionText: 6     (#F2B720)\nnameText: bob (#F2B720)\nscoreText: 950 (#F2B720)", page);
		}
	}

	[Fact]
	public void AfterAClassicGameTheScoreAndAchievementsUploadAndTheLocalLadderShows()
	{
		Registered("alice", 500);
		using (GameRun run = new GameRun(url))
		{
			run.Run(REGISTER);
			// carol registers after bob's run and alice before it, and both must appear on the
			// ladder shown at the game's end.
			Registered("carol", 0);
			run.SetPref("int", "is_tutorial_complete", "1");
			string output = run.Run("click playButton\nwait 1\nclick classicButton\nwait 3\nclick ColorButton_0\nwait 126\nscreen\n");
			string end = GameRun.After(output, "screen");
			User bob = server.Users.All.Single(u => u.login == "bob");
			Assert.True(bob.score > 0);
			Assert.Contains("nameText: alice\n", end);
			Assert.Contains("nameText: bob (#F2B720)", end);
			Assert.Contains("nameText: carol\n", end);
			Assert.Contains("Discoverer", bob.achievements);
			Assert.Contains("int achievement_sync_Discoverer=1\n", run.Prefs);
		}
	}

	[Fact]
	public void QuestStarsUploadWhenTheMapOpens()
	{
		using (GameRun run = new GameRun(url))
		{
			run.Run(REGISTER);
			run.SetPref("int", "quest_stars_0", "3");
			run.SetPref("int", "quest_open_1", "1");
			run.Run("click playButton\nwait 1\nclick questButton\nwait 2\n");
			User bob = server.Users.All.Single(u => u.login == "bob");
			Assert.Equal(3, bob.quests[0]);
			// Only quest 0 had stars, so quest 1 is open but uploads as 0.
			Assert.Equal(0, bob.quests[1]);
			Assert.Contains("int quest_sync_0=1\n", run.Prefs);
		}
	}

	[Fact]
	public void UnknownSessionShowsUnauthorizedAndNoServerShowsTheOfflinePaths()
	{
		using (GameRun run = new GameRun(url))
		{
			// A 32-character key the server never issued.
			run.SetPref("string", "session_key", new string('a', 32));
			string page = GameRun.After(run.Run("click leaderboardButton\nwait 1.5\nscreen\n"), "screen");
			Assert.Contains("meassageText: User unauthorized", page);
		}
		// With the server stopped, the same URL refuses connections, and the social sign-in
		// reports this.
		server.Dispose();
		using (GameRun run = new GameRun(url))
		{
			string output = run.Run("click MessageWindow/okButton\nwait 1\nclick loginWindow/loginFbButton\nwait 1\nscreen\n");
			Assert.Contains("messageText: Connection refused", GameRun.After(output, "screen"));
		}
	}
}
