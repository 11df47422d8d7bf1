public enum E_GameState
{
	Play = 0,
	Pause,
	End
}
