/// <summary>
/// Random.Range(0, 4) picks one of the four bonuses, so None stays last.
/// </summary>
public enum E_BonusType
{
	Bomb = 0,
	Firework,
	LineHort,
	LineVert,
	None
}
