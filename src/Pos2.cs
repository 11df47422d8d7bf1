/*
 * Integer grid coordinate with a helper that splits a flat index into row and column.
 */
using System;
using UnityEngine;

[Serializable]
public struct Pos2
{
	public int x;

	public int y;

	public Pos2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Pos2(Pos2 pos)
	{
		x = pos.x;
		y = pos.y;
	}

	/// <summary>
	/// x is index / column and y is the remainder, so index 7 with column 3 gives (2, 1).
	/// </summary>
	public static Pos2 Pars(int index, int column)
	{
		Pos2 result = default(Pos2);
		result.x = (int)Mathf.Floor(index / column);
		result.y = index - result.x * column;
		return result;
	}

	public override string ToString()
	{
		return string.Format("Pos2 ({0}, {1})", x, y);
	}
}
