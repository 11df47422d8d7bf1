// Stand-in for the game's web server: the users it keeps in memory and the commands on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
	public sealed class User
	{
		public int id;
		public string login = string.Empty;
		public string name = string.Empty;
		public string photoUrl = string.Empty;
		public int score;
		public string sessionKey;
		public DateTime tokenExpires = DateTime.MaxValue;
		public readonly SortedSet<string> achievements = new SortedSet<string>(StringComparer.Ordinal);
		public readonly SortedDictionary<int, int> quests = new SortedDictionary<int, int>();

		public Dictionary<string, object> Profile()
		{
			return new Dictionary<string, object>() { { "id", id }, { "login", login }, { "name", name }, { "photo_url", photoUrl }, { "score", score } };
		}
	}

	public sealed class Users
	{
		// Codes of LocalizationManager.serverStatuses.
		public const int UNKNOWN_COMMAND = 1000;
		public const int MISSING_FIELD = 1005;
		public const int BAD_LOGIN = 2000;
		public const int LOGIN_TAKEN = 2001;
		public const int UNAUTHORIZED = 2003;

		private readonly List<User> users = new List<User>();
		private readonly Dictionary<string, User> accounts = new Dictionary<string, User>();
		private readonly TimeSpan? tokenLifetime;

		public Users(TimeSpan? tokenLifetime)
		{
			this.tokenLifetime = tokenLifetime;
		}

		public IReadOnlyList<User> All { get { return users; } }

		private User Add(string login)
		{
			User user = new User() { id = users.Count + 1, login = login, sessionKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant() };
			users.Add(user);
			return user;
		}

		public User BySession(string sessionKey)
		{
			return users.Find(user => user.sessionKey == sessionKey);
		}

		/// <summary>
		/// The sign-in service: its one account of that provider signs in as the user it is linked
		/// to. Given the session key of a user not yet linked, the account is linked to that user,
		/// which takes the account's name; the first sign-in without one makes a new user. Each
		/// sign-in gives that user a new access token.
		/// </summary>
		public string SignIn(string provider, string sessionKey, out string error)
		{
			error = null;
			User given = null;
			if (!string.IsNullOrEmpty(sessionKey))
			{
				given = BySession(sessionKey);
				if (given == null)
				{
					error = "unknown session";
					return null;
				}
			}
			User linked;
			if (!accounts.TryGetValue(provider, out linked))
			{
				linked = given ?? Add(provider + "_user");
				if (!accounts.ContainsValue(linked))
				{
					linked.name = provider == "vk" ? "VK Player" : "Facebook Player";
				}
				accounts[provider] = linked;
			}
			if (tokenLifetime.HasValue)
			{
				linked.tokenExpires = DateTime.UtcNow + tokenLifetime.Value;
			}
			return linked.sessionKey;
		}

		private static readonly string[] COMMANDS = { "users.registration", "users.get", "users.setScore", "users.getScores", "users.getLocalLadder", "users.getAchievments", "users.addAchievments", "users.addQuests" };

		public object Run(string command, Dictionary<string, string> fields)
		{
			if (!COMMANDS.Contains(command))
			{
				return Error(UNKNOWN_COMMAND, "Command not found");
			}
			if (command == "users.registration")
			{
				string login = Field(fields, "login");
				if (login == null)
				{
					return Error(MISSING_FIELD, "Param not found");
				}
				login = login.Trim();
				if (login.Length == 0)
				{
					return Error(BAD_LOGIN, "User incorrect login");
				}
				if (users.Any(u => string.Equals(u.login, login, StringComparison.OrdinalIgnoreCase)))
				{
					return Error(LOGIN_TAKEN, "User login already exists");
				}
				User added = Add(login);
				return Data(new Dictionary<string, object>() { { "session_key", added.sessionKey }, { "user", new Dictionary<string, object>() { { "id", added.id }, { "login", added.login } } } });
			}

			string sessionKey = Field(fields, "session_key");
			if (sessionKey == null)
			{
				return Error(MISSING_FIELD, "Param not found");
			}
			User user = BySession(sessionKey);
			if (user == null)
			{
				return Error(UNAUTHORIZED, "User unauthorized");
			}

			switch (command)
			{
				case "users.get":
					return Data(new Dictionary<string, object>()
					{
						{ "achievments", string.Join(",", user.achievements) },
						{ "user", user.Profile() },
						{ "quests", user.quests.ToDictionary(pair => pair.Key.ToString(), pair => pair.Value) }
					});

				case "users.setScore":
					int score;
					if (!int.TryParse(Field(fields, "score"), out score))
					{
						return Error(MISSING_FIELD, "Param not found");
					}
					user.score = Math.Max(user.score, score);
					return Data(new Dictionary<string, object>() { { "score", user.score } });

				case "users.getScores":
					return Data(new Dictionary<string, object>() { { "users", Ladder().Select(Row).ToList() } });

				case "users.getLocalLadder":
					// Only the ladder checks the social network's access token behind the session.
					if (user.tokenExpires <= DateTime.UtcNow)
					{
						return Error(UNAUTHORIZED, "User unauthorized");
					}
					List<User> ladder = Ladder();
					int position = ladder.IndexOf(user);
					return Data(new Dictionary<string, object>() { { "users", ladder.Skip(Math.Max(0, position - 1)).Take(position == 0 ? 2 : 3).Select(Row).ToList() } });

				case "users.getAchievments":
					return Data(new Dictionary<string, object>() { { "achievments", string.Join(",", user.achievements) } });

				case "users.addAchievments":
					string achievements = Field(fields, "achievments");
					if (achievements == null)
					{
						return Error(MISSING_FIELD, "Param not found");
					}
					user.achievements.UnionWith(achievements.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
					return Data(new Dictionary<string, object>() { { "achievments", string.Join(",", user.achievements) } });

				case "users.addQuests":
					string quests = Field(fields, "quests");
					if (quests == null)
					{
						return Error(MISSING_FIELD, "Param not found");
					}
					foreach (KeyValuePair<string, int> quest in JsonSerializer.Deserialize<Dictionary<string, int>>(quests))
					{
						int index = int.Parse(quest.Key);
						int stars;
						user.quests.TryGetValue(index, out stars);
						user.quests[index] = Math.Max(stars, quest.Value);
					}
					return Data(new Dictionary<string, object>() { { "quests", user.quests.Count } });

				default:
					return Error(UNKNOWN_COMMAND, "Command not found");
			}
		}

		/// <summary>
		/// Best score first; equal scores by who came first.
		/// </summary>
		private List<User> Ladder()
		{
			return users.OrderByDescending(u => u.score).ThenBy(u => u.id).ToList();
		}

		private Dictionary<string, object> Row(User user)
		{
			Dictionary<string, object> row = user.Profile();
			row["position"] = Ladder().IndexOf(user) + 1;
			return row;
		}

		private static string Field(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) ? value : null;
		}

		private static object Data(object data)
		{
			return new Dictionary<string, object>() { { "code", 0 }, { "data", data } };
		}

		private static object Error(int code, string message)
		{
			return new Dictionary<string, object>() { { "code", code }, { "message", message } };
		}
	}
}
