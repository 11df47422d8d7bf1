/// <summary>
/// The eight stone colours come first, so Random.Range(0, 8) picks only real colours and sprite
/// arrays can be indexed by the value; None marks no colour chosen.
/// </summary>
public enum E_ColorType
{
	Color0 = 0,
	Color1,
	Color2,
	Color3,
	Color4,
	Color5,
	Color6,
	Color7,
	None
}
