/// <summary>
/// Menu and quest page values, each counting up from zero.
/// </summary>
public enum E_MenuPage
{
	Main = 0,
	Settings,
	Achievement,
	Leaderboard,
	Quest,
	Store,
	None
}

public enum E_QuestPage
{
	Play = 0,
	Task,
	Pause,
	BoostSelect,
	Win,
	Loss,
	None
}
