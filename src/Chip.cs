using System;

/// <summary>
/// Data of one board tile. Serializable so the board can be written into SaveDescript; ChipObject
/// holds one and mirrors it on screen.
/// </summary>
[Serializable]
public struct Chip
{
	public Pos2 pos;
	public E_ColorType colorType;
	public E_BonusType bonusType;
	public E_BoostType boostType;
	public bool isClose;
	public bool isKey;
	public bool isMine;
	public int mineTimer;
	public bool isOverflow;
}
