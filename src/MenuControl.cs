/*
 * Boots the menu scene. Awake publishes the instance, caps the frame rate and grabs the
 * MenuInterface on the same object. Start then uses the stored session and the play count to pick
 * the first prompt.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour
{
	/// <summary>
	/// Глобальная переменная передающая информацию о текущей странице в меню
	/// </summary>
	public static E_MenuPage targetMenuPage = E_MenuPage.None;

	MenuInterface menuInterface;

	public static MenuControl Instance { get; private set; }

	void Awake ()
	{
		Instance = this;

		Application.targetFrameRate = 30;

		menuInterface = gameObject.GetComponent<MenuInterface> ();

		if(Settings.IS_DEBUG){
			Player.BoostColorCount = 50;
			Player.BoostStepCount = 50;
			Player.BoostTimeCount = 50;
			// Tops energy up to exactly 50: with 20 energy this adds 30.
			Player.AddEnergy(50 - Player.Energy);
		}
	}

	void Start ()
	{
		NotificationControl.Init ();
		AudioManager.Instance.PlayMusic (AudioCollection.Instance.menuMusicAudioClip, true);

		// Any key length other than 32 opens login. Otherwise at most one prompt follows: token
		// renewal first, then the group prompt after 5 games, then rating after 7.
		if (UserProfile.Instance.SessionKey.Length != 32) {
			menuInterface.ShowLoginWindow ();
		} else{
			DailyRewardsWindow.Instance.Process ();

			if (!UserProfile.Instance.IsAccessTokenValid) {
				menuInterface.ShowAccessTokenValid ();
			} else if (!Settings.IsJoinGroup && Player.GamesPlayedCount >= 5) {
				menuInterface.ShowJoinGroupMessage ();
			} else if (!Settings.IsRateApp && Player.GamesPlayedCount >= 7) {
				menuInterface.ShowRateAppMessage ();
			}
		}
	}

	public void LogoutUser ()
	{
		UserProfile.Instance.Wipe ();
		menuInterface.ShowLoginWindow ();
	}
}
