/*
 * Each test builds a fresh board of Grid.CELL_COL by Grid.CELL_ROW chips, all Color1 with no bonus
 * or boost, and hands every chip to the Grid through SetChip. It then recolours or closes a few
 * chips and calls one of the Grid's search methods. The searches append into lists passed by ref,
 * and the asserts read those lists. Comparing arrays with Assert.Equal also pins the order in
 * which the positions are added.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's rules: the flood search that takes chips and the areas bonuses clear.
/// </summary>
public class GridTests
{
	private readonly Grid grid;
	private readonly ChipObject[,] chips = new ChipObject[Grid.CELL_COL, Grid.CELL_ROW];

	public GridTests()
	{
		// Engine.Reset runs before any GameObject is made, and xUnit builds a new instance for
		// each test, so every test gets its own board.
		Engine.Reset();
		grid = new GameObject("Grid").AddComponent<Grid>();
		for (int x = 0; x < Grid.CELL_COL; x++)
		{
			for (int y = 0; y < Grid.CELL_ROW; y++)
			{
				chips[x, y] = SceneBuilder.Fill(new GameObject("Chip").AddComponent<ChipObject>());
				chips[x, y].Chip = new Chip() { pos = new Pos2(x, y), colorType = E_ColorType.Color1, bonusType = E_BonusType.None, boostType = E_BoostType.None };
				grid.SetChip(chips[x, y], x, y);
			}
		}
	}

	/// <summary>
	/// Cells come as flat x, y pairs, so the count must be even; for example, Paint(Color2, 1, 0,
	/// 2, 0) recolours (1, 0) and (2, 0).
	/// </summary>
	private void Paint(E_ColorType colorType, params int[] cells)
	{
		for (int i = 0; i < cells.Length; i += 2)
		{
			chips[cells[i], cells[i + 1]].ColorType = colorType;
		}
	}

	[Fact]
	public void FloodSearchTakesConnectedChipsOfTheColourOnly()
	{
		// An L of colour 2 touching the start, a diagonal neighbour and a far island of colour 2.
		Paint(E_ColorType.Color2, 1, 0, 2, 0, 2, 1, 2, 2);
		Paint(E_ColorType.Color2, 1, 1);
		// The later call wins, so (1, 1) ends up Color3 and must stay out of the result.
		Paint(E_ColorType.Color3, 1, 1);
		// (3, 3) and (7, 7) are Color2 but touch only Color1 chips, so nothing joins them to the
		// start.
		Paint(E_ColorType.Color2, 3, 3, 7, 7);
		List<Pos2> user = new List<Pos2>() { new Pos2(0, 0) };
		List<Pos2> found = new List<Pos2>();

		grid.FindAroundChipPos(new Pos2(0, 0), E_ColorType.Color2, ref user, ref found);

		Assert.Equal(new[] { new Pos2(1, 0), new Pos2(2, 0), new Pos2(2, 1), new Pos2(2, 2) }, found.ToArray());
	}

	[Fact]
	public void FloodSearchSkipsChipsAlreadyTaken()
	{
		Paint(E_ColorType.Color2, 0, 1, 0, 2);
		List<Pos2> user = new List<Pos2>() { new Pos2(0, 0), new Pos2(0, 1) };
		List<Pos2> found = new List<Pos2>();

		grid.FindAroundChipPos(new Pos2(0, 0), E_ColorType.Color2, ref user, ref found);

		// (0, 2) is Color2 but can be reached only through the already taken (0, 1), so it is not
		// found either.
		Assert.Empty(found);
	}
}

/// <summary>
/// The areas the bonuses clear: the open neighbours for a bomb, the open row or column for a line.
/// </summary>
public class GridBonusTests
{
	private readonly Grid grid;

	public GridBonusTests()
	{
		Engine.Reset();
		grid = new GameObject("Grid").AddComponent<Grid>();
		for (int x = 0; x < Grid.CELL_COL; x++)
		{
			for (int y = 0; y < Grid.CELL_ROW; y++)
			{
				ChipObject chip = SceneBuilder.Fill(new GameObject("Chip").AddComponent<ChipObject>());
				chip.Chip = new Chip() { pos = new Pos2(x, y), colorType = E_ColorType.Color1, bonusType = E_BonusType.None, boostType = E_BoostType.None };
				grid.SetChip(chip, x, y);
			}
		}
	}

	[Fact]
	public void BombTakesOpenNeighboursNotAlreadyFound()
	{
		grid.GetChip(2, 3).IsClose = true;
		List<Pos2> found = new List<Pos2>() { new Pos2(4, 3) };
		List<Pos2> bonus = new List<Pos2>();

		grid.FindBonusBombChipPos(new Pos2(3, 3), ref found, ref bonus);
		// (2, 3) is closed and (4, 3) is already found, which leaves the cells above and below;
		// the bomb's own cell is not returned.
		Assert.Equal(new[] { new Pos2(3, 2), new Pos2(3, 4) }, bonus.ToArray());

		bonus.Clear();
		// At the corner, only the two neighbours inside the board come back.
		grid.FindBonusBombChipPos(new Pos2(0, 0), ref found, ref bonus);
		Assert.Equal(new[] { new Pos2(1, 0), new Pos2(0, 1) }, bonus.ToArray());
	}

	[Fact]
	public void LinesTakeTheOpenRowOrColumn()
	{
		grid.GetChip(1, 2).IsClose = true;
		grid.GetChip(5, 6).IsClose = true;
		List<Pos2> found = new List<Pos2>() { new Pos2(6, 2) };
		List<Pos2> bonus = new List<Pos2>();

		grid.FindBonusLineHortChipPos(new Pos2(5, 2), ref found, ref bonus);
		// Unlike the bomb, the row includes its own x = 5, while the closed x = 1 and the found x
		// = 6 drop out.
		Assert.Equal(new[] { 0, 2, 3, 4, 5, 7 }, bonus.ConvertAll(p => p.x).ToArray());
		Assert.All(bonus, p => Assert.Equal(2, p.y));

		bonus.Clear();
		grid.FindBonusLineVertChipPos(new Pos2(5, 2), ref found, ref bonus);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 7 }, bonus.ConvertAll(p => p.y).ToArray());
		Assert.All(bonus, p => Assert.Equal(5, p.x));
	}
}
