/// <summary>
/// Values index LocalizationManager.achievementNames and achievementDescriptions, so the order
/// must match those arrays; the names are also what the server stores.
/// </summary>
public enum E_AchievementID
{
	Discoverer = 0,
	Blacksmith,
	Mason,
	Disciple,
	Grandmaster,
	Explorer,
	Pathfinder,
	Jeweller,
	Hawkeye,
	Sniper,
	Timebreaker,
	Overclocker,
	Chronos,
	Spartan,
	Centurion,
	Epic,
	Legend,
	Champion,
	Bomber,
	Firestarter,
	Master,
	Expert,
	Adept,
	Plowman,
	DraftHorse,
	Hound,
	Rabbit,
	Flash
}
