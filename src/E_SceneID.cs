/// <summary>
/// Scene identifiers from 0; Count, last, equals the five before it.
/// </summary>
public enum E_SceneID
{
	Main,
	Menu,
	Quest,
	Game,
	Tutorial,
	Count
}
