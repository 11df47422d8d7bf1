/// <summary>
/// The three boosts match the boost buttons 0 to 2 and the UnflipBoost0 to 2 states; None is last.
/// </summary>
public enum E_BoostType
{
	BoostStep = 0,
	BoostTime,
	BoostColor,
	None
}
