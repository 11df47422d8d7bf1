/// <summary>
/// Three game pages numbered 0 to 2, followed by None as 3.
/// </summary>
public enum E_GamePage
{
	GamePlay = 0,
	GamePause,
	GameOver,
	None
}
