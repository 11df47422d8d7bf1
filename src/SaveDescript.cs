/*
 * Bundles the board chips and the player record into one serializable save.
 */
using System;

[Serializable]
public class SaveDescript
{
	public Chip[] chips;

	public Player player;
}
