using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// A game a test plays turn by turn, reading what each command printed before choosing the next,
/// as a user at the keyboard does.
/// </summary>
public sealed class GameSession : IDisposable
{
	private readonly Process process;
	private int marks;

	public GameSession(GameRun run)
	{
		process = Process.Start(run.StartInfo());
		process.StandardError.ReadToEndAsync();
	}

	public StringBuilder Log { get; } = new StringBuilder();

	/// <summary>
	/// Types the commands and returns what they printed.
	/// </summary>
	public string Send(params string[] commands)
	{
		string mark = "# mark " + (++marks);
		process.StandardInput.Write(string.Join("\n", commands) + "\n" + mark + "\n");
		process.StandardInput.Flush();
		StringBuilder output = new StringBuilder();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + mark)
		{
			output.Append(line).Append('\n');
		}
		Log.Append(output);
		Assert.DoesNotContain("[error]", output.ToString());
		return output.ToString();
	}

	/// <summary>
	/// The board of the last screen, row by row, one cell text each ("#", "3", "5F", ...).
	/// </summary>
	public static string[][] Board(string screen)
	{
		int start = screen.IndexOf("board:\n", StringComparison.Ordinal);
		if (start < 0)
		{
			return null;
		}
		return screen.Substring(start + 7).Split('\n').Take(Grid.CELL_ROW)
			.Select(row => row.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
	}

	public static bool IsTaken(string[][] board)
	{
		return board.All(row => row.All(cell => cell.StartsWith("#")));
	}

	/// <summary>
	/// How many open chips pressing the colour would take: those of that colour joined to the
	/// taken region, which always holds the start cell.
	/// </summary>
	public static int Gain(string[][] board, char color)
	{
		HashSet<int> seen = new HashSet<int>();
		Stack<int> open = new Stack<int>();
		for (int cell = 0; cell < Grid.CELL_COUNT; cell++)
		{
			if (cell == 0 || board[cell / 8][cell % 8].StartsWith("#"))
			{
				open.Push(cell);
			}
		}
		while (open.Count > 0)
		{
			int cell = open.Pop();
			int row = cell / 8;
			int col = cell % 8;
			foreach (int next in new[] { row > 0 ? cell - 8 : -1, row < 7 ? cell + 8 : -1, col > 0 ? cell - 1 : -1, col < 7 ? cell + 1 : -1 })
			{
				if (next >= 0 && board[next / 8][next % 8][0] == color && seen.Add(next))
				{
					open.Push(next);
				}
			}
		}
		return seen.Count;
	}

	/// <summary>
	/// The colour that takes the most chips, or, with worst, the one that takes the fewest; never
	/// the colour of the last press, which the game ignores.
	/// </summary>
	public static char Choose(string[][] board, string screen, bool worst = false)
	{
		string colours = screen.Substring(screen.IndexOf("colours: ", StringComparison.Ordinal));
		IEnumerable<char> choices = "01234567".Where(c => !colours.Contains(c + "#"));
		return worst ? choices.OrderBy(c => Gain(board, c)).First() : choices.OrderByDescending(c => Gain(board, c)).First();
	}

	public void Dispose()
	{
		try
		{
			process.StandardInput.Close();
			if (!process.WaitForExit(30000))
			{
				process.Kill();
			}
		}
		finally
		{
			process.Dispose();
		}
	}
}
