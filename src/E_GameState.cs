/// <summary>
/// Three game states with implicit values: Pause 0, Play 1, End 2.
/// </summary>
public enum E_GameState
{
	Pause,
	Play,
	End
}
