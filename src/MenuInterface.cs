/*
 * Drives the main menu by showing one page at a time and routing page button events to page
 * changes or scene loads. It also hosts the message prompts for login, token renewal, rating and
 * group joining. Assigning MenuPage starts a fade coroutine that swaps the page through ShowPage
 * while the shadow image is opaque. ShowPage writes the backing field directly, so Start can show
 * a page at once without a fade. Page handlers are attached in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HTTP;

public class MenuInterface : MonoBehaviour 
{
	[SerializeField]
	Image shadowImage;
	[SerializeField]
	MainPage mainPage;
	[SerializeField]
	SettingsPage settingsPage;
	[SerializeField]
	AchievementPage achievementPage;
	[SerializeField]
	LeaderboardPage leaderboardPage;
	[SerializeField]
	QuestPage questPage;
	[SerializeField]
	StorePage storePage;
	[SerializeField]
	SelectGameModeWindow selectGameModeWindow;
	[SerializeField]
	LoginWindow loginWindow;

	/// <summary>
	/// Only ShowPage writes this, so MenuPage keeps reporting the old page until the fade reaches
	/// full opacity. Asking again for the same target during a fade restarts the fade.
	/// </summary>
	E_MenuPage menuPage = E_MenuPage.None;
	public E_MenuPage MenuPage
	{
		private set
		{
			if (menuPage == value)
				return;

			// An earlier fade still running is stopped, so only one fade runs at a time.
			StopAllCoroutines();
			StartCoroutine(ShowNextPage(value));
		}
		get
		{ 
			return menuPage;
		}
	}

	void Start()
	{
		// targetMenuPage is static, so it survives scene loads. It is consumed here and reset so
		// that a later entry into the menu opens Main.
		if (MenuControl.targetMenuPage != E_MenuPage.None)
			ShowPage (MenuControl.targetMenuPage);
		else
			ShowPage (E_MenuPage.Main);

		MenuControl.targetMenuPage = E_MenuPage.None;
	}

	void OnEnable()
	{
		// Every subscription here has a matching removal in OnDisable, so disabling and
		// re-enabling does not call a handler twice. The quest page's energy button is routed to
		// the Store page.
		mainPage.clickPlayButtonEvent += OnClickPlayButton;
		mainPage.clickAchievementButtonEvent += OnClickAchievementButton;
		mainPage.clickLeaderboardButtonEvent += OnClickLeaderboardButton;
		mainPage.clickStoreButtonEvent += OnClickStoreButton;
		mainPage.clickSettingsButtonEvent += OnClickSettingsButton;

		settingsPage.clickBackButtonEvent += OnClickBackButton;
		achievementPage.clickBackButtonEvent += OnClickBackButton;
		leaderboardPage.clickBackButtonEvent += OnClickBackButton;

		questPage.clickBackButtonEvent += OnClickBackButton;
		questPage.clickEnergyButtonEvent += OnClickStoreButton;

		storePage.clickBackButtonEvent += OnClickBackButton;
	}
	
	void OnDisable()
	{
		mainPage.clickPlayButtonEvent -= OnClickPlayButton;
		mainPage.clickAchievementButtonEvent -= OnClickAchievementButton;
		mainPage.clickLeaderboardButtonEvent -= OnClickLeaderboardButton;
		mainPage.clickStoreButtonEvent -= OnClickStoreButton;
		mainPage.clickSettingsButtonEvent -= OnClickSettingsButton;

		settingsPage.clickBackButtonEvent -= OnClickBackButton;
		achievementPage.clickBackButtonEvent -= OnClickBackButton;
		leaderboardPage.clickBackButtonEvent -= OnClickBackButton;

		questPage.clickBackButtonEvent -= OnClickBackButton;
		questPage.clickEnergyButtonEvent -= OnClickStoreButton;

		storePage.clickBackButtonEvent -= OnClickBackButton;
	}

	void ShowPage(E_MenuPage page)
	{
		// All six pages are hidden before one is shown. A value without a case, such as None,
		// leaves every page hidden.
		menuPage = page;

		mainPage.Hide ();
		settingsPage.Hide ();
		achievementPage.Hide ();
		leaderboardPage.Hide ();
		questPage.Hide ();
		storePage.Hide ();

		switch (menuPage) 
		{
			case E_MenuPage.Main:
				mainPage.Show();
				break;
			
			case E_MenuPage.Settings:
				settingsPage.Show();
				break;

			case E_MenuPage.Achievement:
				achievementPage.Show();
				break;

			case E_MenuPage.Leaderboard:
				leaderboardPage.Show();
				break;

			case E_MenuPage.Quest:
				questPage.Show();
				break;

			case E_MenuPage.Store:
				storePage.Show();
				break;
		}
	}

	IEnumerator ShowNextPage(E_MenuPage nextPage)
	{
		shadowImage.gameObject.SetActive(true);

		Color color = shadowImage.color;
		color.a = 0;

		// Alpha rises by 2 per second, so each half of the fade takes about half a second. At 30
		// frames per second each frame adds about 0.067, which is about 15 frames.
		while (color.a < 1) 
		{
			color.a += Time.deltaTime * 2;
			shadowImage.color = color;
			yield return null;
		}

		// The page is swapped while the screen is fully covered, so the change is not seen.
		ShowPage(nextPage);

		// The first loop can overshoot, for example to 1.05, so alpha is set back to exactly 1
		// before fading out.
		color.a = 1;
		
		while (color.a > 0) 
		{
			color.a -= Time.deltaTime * 2;
			shadowImage.color = color;
			yield return null;
		}

		shadowImage.gameObject.SetActive(false);
	}

	public void ShowLoginWindow()
	{
		loginWindow.Show ();

		// The message over the login window uses the terms text, and its callback only closes the
		// message.
		MessageWindow.Instance.Show (LocalizationManager.Instance.tearmUse, false, null, delegate {
			MessageWindow.Instance.Hide();
		});
	}


	public void ShowAccessTokenValid()
	{
		// On confirm, the web view load handler is subscribed and an auth page is loaded. The page
		// is one endpoint for Russian and another for every other language.
		MessageWindow.Instance.Show (LocalizationManager.Instance.sessionKeyExpired, true, null, delegate {
			WebViewControl.Instance.OnLoadComplete += OnLoadCompleteWebView;

			if(LocalizationManager.Instance.Language == SystemLanguage.Russian)
				WebViewControl.Instance.Load ("https://api.game-server.example/api.php?cmd=users.authVk");
			else
				WebViewControl.Instance.Load ("https://api.game-server.example/api.php?cmd=users.authFb");
			
			WebViewControl.Instance.Show (false);
		});
	}

	public void ShowRateAppMessage()
	{
		// Both callbacks set IsRateApp, so MenuControl.Start will not ask again whichever way the
		// player answers.
		MessageWindow.Instance.Show (LocalizationManager.Instance.pleaseRateGooglePlay, true, null, 
		delegate {
			Application.OpenURL("market://details?id=com.DorraRo.FlipStone#details-reviews");
			Settings.IsRateApp = true;
			MessageWindow.Instance.Hide();
		}, 
		delegate {
			Settings.IsRateApp = true;
			MessageWindow.Instance.Hide();
		});
	}

	public void ShowJoinGroupMessage()
	{
		// Both callbacks set IsJoinGroup, but only the first opens the group page and grants 3
		// energy with a reward window.
		MessageWindow.Instance.Show (LocalizationManager.Instance.joinSocialGroup, true, null, 
			delegate {
				if(LocalizationManager.Instance.Language == SystemLanguage.Russian)
					Application.OpenURL("https://new.vk.com/lanvedex");
				else
					Application.OpenURL("https://www.facebook.com/groups/YOUR_GROUP_ID/?fref=ts");

				Settings.IsJoinGroup = true;
				MessageWindow.Instance.Hide();

				Player.AddEnergy(3);
				RewardWindow.Instance.Show(E_RewardType.Energy, 3);
			}, 
			delegate {
				Settings.IsJoinGroup = true;
				MessageWindow.Instance.Hide();
			});
	}

	void OnLoadCompleteWebView(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			// The fragment marker becomes a parameter separator, so fragment values are split
			// together with query values. For example, "?x=1#session_key=k" yields the pairs x=1
			// and session_key=k.
			string url = webView.currentUrl.Replace("#","&");

			// Any URL containing "error" anywhere is handled here first. If no pair is named
			// exactly "error", nothing happens and the web view stays open.
			if (url.Contains ("error")) 
			{                       
				string[] leftSplits = url.Split('?'); 
				string[] rightSplits = leftSplits[1].Split('&');

				foreach (string rightSplit in rightSplits)
				{ 
					string[] values = rightSplit.Split('=');

					if (values[0] == "error")
					{
						string error = values [1].Replace ("+", " ");
						WebViewControl.Destroy ();
						MessageWindow.Instance.Show("Error: " + error, true);
						break;
					}
				}
			}
			else if (url.Contains ("session_key"))
			{
				string[] leftSplits = url.Split('?'); 
				string[] rightSplits = leftSplits[1].Split('&');

				foreach (string rightSplit in rightSplits)
				{
					string[] values = rightSplit.Split('=');

					if (values[0] == "session_key")
					{
						string sessionKey = values [1];

						WebViewControl.Destroy();

						// The returned key must equal the stored one. Only then is the token
						// marked valid; on a mismatch the flag is left unchanged.
						if(UserProfile.Instance.SessionKey != sessionKey)
						{
							MessageWindow.Instance.Show(LocalizationManager.Instance.invalidProfile, true);
						}
						else
						{
							UserProfile.Instance.IsAccessTokenValid = true;
							MessageWindow.Instance.Hide();
						}
						break;
					}
				}
			} 
		} 
		else 
		{
			// A failed load shows the web view's error text and destroys the view.
			MessageWindow.Instance.Show (errorMessage, true);
			WebViewControl.Destroy();
		}
	}

	#region CLICK_BUTTON_EVENT

	void OnClickPlayButton()
	{
		// These subscriptions are added on every Play click. SelectGameModeWindow.Hide clears
		// them, so they do not accumulate.
		selectGameModeWindow.clickQuestButtonEvent += OnClickQuestButton;
		selectGameModeWindow.clickClassicButtonEvent += OnClickClassicButton;
		selectGameModeWindow.Show ();
	}

	void OnClickStoreButton()
	{
		MenuPage = E_MenuPage.Store;
	}

	void OnClickSettingsButton()
	{
		MenuPage = E_MenuPage.Settings;
	}

	void OnClickTutorialButton()
	{
		SceneControl.Instance.LoadScene (E_SceneID.Tutorial);
	}

	void OnClickLeaderboardButton()
	{
		MenuPage = E_MenuPage.Leaderboard;
	}

	void OnClickAchievementButton()
	{
		MenuPage = E_MenuPage.Achievement;
	}

	void OnClickBackButton()
	{
		// Leaving the Store for the Main page only reloads the Quest scene when the previous scene
		// was Quest and energy is above zero. In that case targetMenuPage carries Store into the
		// next menu entry. MenuPage is still set to Main afterwards.
		if(MenuPage == E_MenuPage.Store && 
		   SceneControl.Instance.PrevSceneId == E_SceneID.Quest && 
		   Player.Energy > 0)
		{
			MenuControl.targetMenuPage = E_MenuPage.Store;
			SceneControl.Instance.LoadScene(E_SceneID.Quest);
		}

		MenuPage = E_MenuPage.Main;
	}


	void OnClickQuestButton()
	{
		MenuPage = E_MenuPage.Quest;
	}
	
	void OnClickClassicButton()
	{
		// An unfinished tutorial always goes to the Tutorial scene. When a save exists, the first
		// callback resumes it and the second deletes it before starting a fresh game.
		if(Settings.IsTutorialComplete)
		{
			if(SaveManager.Exists())
			{
				MessageWindow.Instance.Show (LocalizationManager.Instance.wantFinishLastGame, true, null, 
				delegate 
				{
					SceneControl.Instance.LoadScene(E_SceneID.Game);
					MessageWindow.Instance.Hide();
				}, 
				delegate
				{
					SaveManager.Delete();
					SceneControl.Instance.LoadScene(E_SceneID.Game);
					MessageWindow.Instance.Hide();
				});
			}
			else
			{
				SceneControl.Instance.LoadScene(E_SceneID.Game);
			}
		}
		else 
		{
			SceneControl.Instance.LoadScene(E_SceneID.Tutorial);
		}
	}

	#endregion
}
