/*
 * An immutable cell that pairs a Pos2 value with a world Vector3 position, with a fixed 64 by 64
 * cell size.
 */
using UnityEngine;

public class Cell
{
	public const float WIDTH = 64.0f;
	public const float HEIGHT = 64.0f;

	public Cell(Vector3 position, Pos2 pos)
	{
		this.position = position;
		this.pos = pos;
	}

	public Pos2 pos
	{
		get;
		private set;
	}

	public Vector3 position
	{
		get;
		private set;
	}
}
