// Stand-in for the Unity engine's core services: Time, Input, Screen, Application, Debug,
// Resources, PlayerPrefs and GUI. Time runs on the simulated clock of Engine.Frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		private static double now;

		public static float deltaTime { get { return Engine.FRAME_TIME; } }

		public static float time { get { return (float)now; } }

		public static double timeAsDouble { get { return now; } }

		/// <summary>
		/// Follows the same simulated clock as time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)now; } }

		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			now += seconds;
			frameCount++;
		}

		internal static void Reset()
		{
			now = 0;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// True during the one frame after the host pressed the key.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// Called by the host: the key is down in the next frame.
		/// </summary>
		public static void Press(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get { return 540; } }

		public static int height { get { return 960; } }
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
		Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
		French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21,
		Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
		Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
		Unknown = 43
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// GAME_DATA_PATH, else a folder under the user's local application data.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// GAME_LANGUAGE (a SystemLanguage name), else English.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				string value = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				return Enum.TryParse(value, true, out language) ? language : SystemLanguage.English;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>
		/// Set once Quit was called; the host ends the run.
		/// </summary>
		public static bool isQuitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			Console.WriteLine("[open url] " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[quit]");
			isQuitRequested = true;
		}

		/// <summary>
		/// What the player does when the application ends: PlayerPrefs are written.
		/// </summary>
		public static void Shutdown()
		{
			PlayerPrefs.Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("[log] " + message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[warning] " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[error] " + message);
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Called by the host for each resource the game loads.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset as T : null;
		}
	}

	/// <summary>
	/// Kept in the plain-text file prefs.txt under persistentDataPath, one "kind key=value" line
	/// each, so that a person can read and edit it. Written by Save and when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string INT = "int";
		private const string FLOAT = "float";
		private const string STRING = "string";

		private static SortedDictionary<string, KeyValuePair<string, string>> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
		}

		private static SortedDictionary<string, KeyValuePair<string, string>> Values
		{
			get
			{
				if (values == null)
				{
					values = new SortedDictionary<string, KeyValuePair<string, string>>(StringComparer.Ordinal);
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int space = line.IndexOf(' ');
							int equals = line.IndexOf('=');
							if (space > 0 && equals > space)
							{
								string kind = line.Substring(0, space);
								string key = line.Substring(space + 1, equals - space - 1).Trim();
								values[key] = new KeyValuePair<string, string>(kind, Unescape(line.Substring(equals + 1)));
							}
						}
					}
				}
				return values;
			}
		}

		private static string Get(string key, string kind)
		{
			KeyValuePair<string, string> value;
			return Values.TryGetValue(key, out value) && value.Key == kind ? value.Value : null;
		}

		private static void Set(string key, string kind, string value)
		{
			Values[key] = new KeyValuePair<string, string>(kind, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int result;
			return int.TryParse(Get(key, INT), out result) ? result : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, INT, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float result;
			return float.TryParse(Get(key, FLOAT), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, FLOAT, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, STRING) ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, STRING, value ?? string.Empty);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<string, string>> pair in Values)
			{
				text.Append(pair.Value.Key).Append(' ').Append(pair.Key).Append('=').Append(Escape(pair.Value.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		/// <summary>
		/// Forgets what was read, so the next read loads the file again.
		/// </summary>
		public static void Reload()
		{
			values = null;
		}

		private static string Escape(string value)
		{
			return value.Replace("\\", "\\\\").Replace("\n", "\\n");
		}

		private static string Unescape(string value)
		{
			return value.Replace("\\n", "\n").Replace("\\\\", "\\");
		}
	}

	public static class GUI
	{
		private static readonly List<string> labels = new List<string>();

		public static Color color { get; set; }

		/// <summary>
		/// The labels drawn in the last frame, for the host's screen.
		/// </summary>
		public static string[] LastFrameLabels { get; private set; } = new string[0];

		public static void Label(Rect position, string text)
		{
			labels.Add(text);
		}

		internal static void BeginFrame()
		{
			labels.Clear();
		}

		internal static void EndFrame()
		{
			LastFrameLabels = labels.ToArray();
		}
	}
}
