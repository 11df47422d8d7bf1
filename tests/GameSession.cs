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
	/// The taken region (always holding the start cell) grown by pressing the colour: every chip of
	/// that colour joined to it.
	/// </summary>
	private static HashSet<int> Grow(string[][] board, HashSet<int> region, char color)
	{
		HashSet<int> result = new HashSet<int>(region);
		Stack<int> open = new Stack<int>(region);
		while (open.Count > 0)
		{
			int cell = open.Pop();
			int row = cell / 8;
			int col = cell % 8;
			foreach (int next in new[] { row > 0 ? cell - 8 : -1, row < 7 ? cell + 8 : -1, col > 0 ? cell - 1 : -1, col < 7 ? cell + 1 : -1 })
			{
				if (next >= 0 && board[next / 8][next % 8][0] == color && result.Add(next))
				{
					open.Push(next);
				}
			}
		}
		return result;
	}

	private static HashSet<int> Region(string[][] board)
	{
		return new HashSet<int>(Enumerable.Range(0, Grid.CELL_COUNT).Where(cell => cell == 0 || board[cell / 8][cell % 8].StartsWith("#")));
	}

	/// <summary>
	/// How many open chips pressing the colour would take.
	/// </summary>
	public static int Gain(string[][] board, char color)
	{
		HashSet<int> region = Region(board);
		return Grow(board, region, color).Count - region.Count;
	}

	/// <summary>
	/// The colour that takes the most chips over this move and the best two after it, or, with
	/// worst, the one that takes the fewest now; never a closed colour button, which the game
	/// ignores.
	/// </summary>
	public static char Choose(string[][] board, string screen, bool worst = false)
	{
		string colours = screen.Substring(screen.IndexOf("colours: ", StringComparison.Ordinal));
		char[] choices = "01234567".Where(c => !colours.Contains(c + "#")).ToArray();
		if (worst)
		{
			return choices.OrderBy(c => Gain(board, c)).First();
		}
		HashSet<int> region = Region(board);
		return choices.OrderByDescending(c => Reach(board, Grow(board, region, c), c, 2)).First();
	}

	/// <summary>
	/// The chips taken now and over the best moves ahead, nearer moves weighing more.
	/// </summary>
	private static int Reach(string[][] board, HashSet<int> region, char last, int depth)
	{
		if (depth == 0)
		{
			return region.Count * 100;
		}
		int ahead = region.Count == Grid.CELL_COUNT ? Reach(board, region, last, depth - 1) : "01234567".Where(c => c != last).Max(c => Reach(board, Grow(board, region, c), c, depth - 1));
		return region.Count * 100 + ahead * 9 / 10;
	}

	/// <summary>
	/// Plays the moves choose picks, waiting out each finished board, until stop holds for the
	/// screen; returns the last screen.
	/// </summary>
	public string Play(Func<string[][], string, char> choose, Func<string, bool> stop, int moves = 150)
	{
		string screen = Send("screen");
		for (int i = 0; i < moves && !stop(screen) && Board(screen) != null; i++)
		{
			string[][] board = Board(screen);
			screen = IsTaken(board) ? Send("wait 1", "screen") : Send("click ColorButton_" + choose(board, screen), "wait 0.4", "screen");
		}
		return screen;
	}

	public static char Greedy(string[][] board, string screen)
	{
		return Choose(board, screen);
	}

	/// <summary>
	/// The colour whenever it takes something, else the greedy choice.
	/// </summary>
	public static Func<string[][], string, char> Prefer(char color)
	{
		return (board, screen) => Choose(board, screen).Equals(color) || (Gain(board, color) > 0 && !screen.Substring(screen.IndexOf("colours: ")).Contains(color + "#")) ? color : Choose(board, screen);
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
