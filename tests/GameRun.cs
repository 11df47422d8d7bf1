using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game the way a user does: the host as a child process with its own data folder, fed
/// typed commands. One run's data folder carries over to the next run of the same GameRun.
/// </summary>
public sealed class GameRun : IDisposable
{
	public GameRun(string serverUrl = null, string language = null, int seed = 1)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		ServerUrl = serverUrl;
		Language = language;
		Seed = seed;
	}

	public string DataPath { get; private set; }

	public string ServerUrl { get; set; }

	public string Language { get; set; }

	public int Seed { get; set; }

	public string PrefsPath { get { return Path.Combine(DataPath, "prefs.txt"); } }

	public string Prefs { get { return File.Exists(PrefsPath) ? File.ReadAllText(PrefsPath) : string.Empty; } }

	/// <summary>
	/// Sets one line of the data file, as a person editing it would: "int quest_open_1=1".
	/// </summary>
	public void SetPref(string kind, string key, string value)
	{
		StringBuilder text = new StringBuilder();
		foreach (string line in Prefs.Split('\n', StringSplitOptions.RemoveEmptyEntries))
		{
			if (!line.StartsWith(kind + " " + key + "="))
			{
				text.Append(line).Append('\n');
			}
		}
		text.Append(kind).Append(' ').Append(key).Append('=').Append(value).Append('\n');
		File.WriteAllText(PrefsPath, text.ToString());
	}

	public ProcessStartInfo StartInfo()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			StandardOutputEncoding = Encoding.UTF8
		};
		info.Environment["GAME_DATA_PATH"] = DataPath;
		info.Environment["GAME_SEED"] = Seed.ToString();
		info.Environment["GAME_LANGUAGE"] = Language ?? "English";
		info.Environment["GAME_SERVER_URL"] = ServerUrl ?? string.Empty;
		return info;
	}

	/// <summary>
	/// Starts the game, types the script and returns all it printed.
	/// </summary>
	public string Run(string script)
	{
		using (Process process = Process.Start(StartInfo()))
		{
			process.StandardInput.Write(script.Replace("\r", string.Empty).TrimStart('\n'));
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			string errors = process.StandardError.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the game did not end");
			Assert.True(process.ExitCode == 0, "the game ended with " + process.ExitCode + ": " + errors);
			Assert.DoesNotContain("[error]", output);
			return output;
		}
	}

	public void Dispose()
	{
		try
		{
			Directory.Delete(DataPath, true);
		}
		catch (IOException)
		{
		}
	}

	/// <summary>
	/// What the command printed: the lines after its echo, up to the next command's echo.
	/// </summary>
	public static string After(string output, string command, int occurrence = 1)
	{
		int start = -1;
		for (int i = 0; i < occurrence; i++)
		{
			start = output.IndexOf("> " + command + "\n", start + 1, StringComparison.Ordinal);
			Assert.True(start >= 0, "command not run: " + command);
		}
		start = output.IndexOf('\n', start) + 1;
		int end = output.IndexOf("\n> ", start - 1, StringComparison.Ordinal);
		return end < 0 ? output.Substring(start) : output.Substring(start, end - start + 1);
	}
}
