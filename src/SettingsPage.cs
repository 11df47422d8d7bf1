/*
 * Runs the settings page. Show loads localized labels and the current audio values, and slider and
 * checkbox changes are written straight to the audio manager. Login buttons either start web-view
 * sign-in or, once the profile has a name, offer logout. The sign-in result page is parsed for an
 * error or a session key. A returned key is posted to the server, and a valid reply replaces local
 * player, profile, achievement and quest data, after which the button layout is rebuilt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using HTTP;

public class SettingsPage : Page 
{
	[SerializeField]
	Text titleText;
	[SerializeField]
	Text musicText;
	[SerializeField]
	Slider musicSlider;
	[SerializeField]
	Text soundText;
	[SerializeField]
	Slider soundSlider;
	[SerializeField]
	UiCheckbox muteCheckbox;
	[SerializeField]
	Button loginFbButton;
	[SerializeField]
	Button loginVkButton;

	public override void Show ()
	{
		base.Show ();
		
		titleText.text = LocalizationManager.Instance.settings;
		musicText.text = LocalizationManager.Instance.music;
		soundText.text = LocalizationManager.Instance.effects;
		muteCheckbox.SetLabelText (LocalizationManager.Instance.muteSound);

		musicSlider.value = AudioManager.Instance.MusicVolume;
		soundSlider.value = AudioManager.Instance.SoundVolume;
		muteCheckbox.IsChecked = AudioManager.Instance.Mute;

		ApplyButton ();
	}

	void ApplyButton ()
	{
		// The two login buttons and the shifted layout appear only for Russian with no profile
		// name. Otherwise a single full-size button sits lower, and the second button is hidden.
		if (LocalizationManager.Instance.Language != SystemLanguage.Russian || 
			!string.IsNullOrEmpty (UserProfile.Instance.Name)) 
		{
			musicText.transform.localPosition = new Vector3(0, 272, 0);
			musicSlider.transform.localPosition = new Vector3(0, 218, 0);
			soundText.transform.localPosition = new Vector3(0, 106, 0);
			soundSlider.transform.localPosition = new Vector3(0, 42, 0);
			muteCheckbox.transform.localPosition = new Vector3(0, -84, 0);

			loginFbButton.transform.localPosition = new Vector3(0, -219, 0);
			loginFbButton.transform.localScale = new Vector3(1, 1, 1);

			loginVkButton.gameObject.SetActive(false);
		}
		else
		{
			musicText.transform.localPosition = new Vector3(0, 294, 0);
			musicSlider.transform.localPosition = new Vector3(0, 238, 0);
			soundText.transform.localPosition = new Vector3(0, 179, 0);
			soundSlider.transform.localPosition = new Vector3(0, 115, 0);
			muteCheckbox.transform.localPosition = new Vector3(0, 22, 0);

			loginFbButton.transform.localPosition = new Vector3(0, -96, 0);
			loginFbButton.transform.localScale = new Vector3(0.9f, 0.9f, 1);

			loginVkButton.gameObject.SetActive(true);
		}

		loginVkButton.GetComponentInChildren<Text>().text = LocalizationManager.Instance.loginViaVk;
		loginFbButton.GetComponentInChildren<Text>().text = LocalizationManager.Instance.loginViaFacebook;

		// Once a name exists, the remaining button's label becomes logout, replacing the text set
		// just above.
		if (!string.IsNullOrEmpty (UserProfile.Instance.Name)) {
			loginFbButton.GetComponentInChildren<Text>().text = LocalizationManager.Instance.logOut;
		}
	}

	//BUTTON

	public void OnClickLoginFbButton ()
	{
		AudioManager.Instance.PlaySound (AudioCollection.Instance.clickAudioClip);

		if (string.IsNullOrEmpty (UserProfile.Instance.Name)) {
			// Music is paused while the web view is open and resumed on the error, failed-load and
			// session-key paths.
			AudioManager.Instance.PauseMusic(true);

			WebViewControl.Instance.OnLoadComplete += OnLoadCompleteWebView;
			// Cookies are cleared before the auth page loads, and the current session key is
			// passed in the query.
			WebViewControl.Instance.CleanCookie();
			WebViewControl.Instance.Load ("https://api.game-server.example/api.php?cmd=users.authFb&session_key=" + UserProfile.Instance.SessionKey);
			WebViewControl.Instance.Show (false);
		} else
		{
			// Confirming wipes the profile through MenuControl and reopens the login window.
			MessageWindow.Instance.Show (LocalizationManager.Instance.progressNotSaved, true, null, delegate {
				MessageWindow.Instance.Hide();
				MenuControl.Instance.LogoutUser();
			});
		}
	}

	public void OnClickLoginVkButton ()
	{
		AudioManager.Instance.PlaySound (AudioCollection.Instance.clickAudioClip);

		if (string.IsNullOrEmpty (UserProfile.Instance.Name)) {
			AudioManager.Instance.PauseMusic(true);

			WebViewControl.Instance.OnLoadComplete += OnLoadCompleteWebView;
			WebViewControl.Instance.CleanCookie();
			WebViewControl.Instance.Load ("https://api.game-server.example/api.php?cmd=users.authVk&session_key=" + UserProfile.Instance.SessionKey);
			WebViewControl.Instance.Show (false);
		} 
		else
		{
			MessageWindow.Instance.Show (LocalizationManager.Instance.progressNotSaved, true, null, delegate {
				MessageWindow.Instance.Hide();
				MenuControl.Instance.LogoutUser();
			});
		}
	}

	public void OnMusicValueChanged ()
	{
		AudioManager.Instance.MusicVolume = musicSlider.value;
	}

	public void OnSoundValueChanged ()
	{
		AudioManager.Instance.SoundVolume = soundSlider.value;
	}

	public void OnClickMuteCheckbox ()
	{
		// Flips the checkbox and writes the same value to Mute in one step.
		muteCheckbox.IsChecked = AudioManager.Instance.Mute = !muteCheckbox.IsChecked;
	}

	void OnLoadCompleteWebView(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			string url = webView.currentUrl.Replace("#","&");

			if (url.Contains ("error")) 
			{                       
				string[] leftSplits = url.Split('?'); 
				string[] rightSplits = leftSplits[1].Split('&');

				foreach (string rightSplit in rightSplits)
				{ 
					string[] values = rightSplit.Split('=');

					if (values[0] == "error"){
						string error = values [1].Replace ("+", " ");
						WebViewControl.Destroy ();
						AudioManager.Instance.PauseMusic(false);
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
						AudioManager.Instance.PauseMusic(false);

						// Unlike the menu's token check, a different key is not rejected here.
						// After the player confirms, LoadUser adopts the returned key, and a
						// matching key loads at once.
						if(UserProfile.Instance.SessionKey != sessionKey)
						{
							MessageWindow.Instance.Show(LocalizationManager.Instance.usingProfileOtherDevice, true, null, delegate {
								LoadUser(sessionKey);
								MessageWindow.Instance.Hide();
							});
						}
						else
						{
							LoadUser(sessionKey);
						}
						break;
					}
				}
			} 
		} 
		else 
		{
			AudioManager.Instance.PauseMusic(false);
			MessageWindow.Instance.Show (errorMessage, true);
			WebViewControl.Destroy();
		}
	}

	void LoadUser(string sessionKey)
	{
		MessageWindow.Instance.Show(LocalizationManager.Instance.loadingUserProfile);

		WWWForm form = new WWWForm();
		form.AddField("session_key", sessionKey);
		Request request = new Request("post", "https://api.game-server.example/api.php?cmd=users.get", form);
		
		request.Send(delegate(Request _request) {

			// The reply is checked in this order: no response, HTTP status other than 200,
			// unparsed body, then code above zero. Each failure shows a message and returns before
			// any local data is touched.
			if (_request.response == null) 
			{
				MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
				return;
			}

			if (_request.response.status != 200) 
			{
				MessageWindow.Instance.Show(_request.response.message, true);
				return;
			}

			System.Collections.Hashtable response = _request.response.Object;

			if (response == null) 
			{
				MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
				return;
			}

			if ((int)response ["code"] > 0)
			{
				// A known code shows its localized text. An unknown code shows the server's own
				// message.
				if(LocalizationManager.Instance.serverStatuses.ContainsKey((int)response ["code"])){
					MessageWindow.Instance.Show(LocalizationManager.Instance.serverStatuses[(int)response ["code"]], true);
				}else{
					MessageWindow.Instance.Show((string)response ["message"], true);
				}
				return;
			}
			
			// Local data is wiped only after the reply has passed every check, then refilled from
			// its data table.
			Player.Wipe();
			UserProfile.Instance.Wipe();
			AchievementManager.Instance.Wipe();
			QuestManager.Instance.Wipe();
			
			System.Collections.Hashtable data = (System.Collections.Hashtable) response["data"];
			
			AchievementManager.Instance.ApplyAchievements((string)data["achievments"]);
			
			// The returned key replaces the stored one, which matters on the path where the player
			// accepted a different key.
			UserProfile.Instance.SessionKey = sessionKey;
			
			System.Collections.Hashtable user = (System.Collections.Hashtable) data["user"];
			
			UserProfile.Instance.Id = (int)user["id"];
			UserProfile.Instance.Login = (string)user["login"];
			UserProfile.Instance.Name = (string)user["name"];
			UserProfile.Instance.PhotoUrl = (string)user["photo_url"];
			UserProfile.Instance.BestScore = (int)user["score"];	

			// The as cast turns a missing or non-table quests entry into null, which skips the
			// loop. Each key is converted to a quest index, and that quest is marked open, given
			// its stars and flagged as synced.
			System.Collections.Hashtable quests = data["quests"] as System.Collections.Hashtable;
			
			if(quests != null && quests.Count > 0)
			{
				foreach(System.Collections.DictionaryEntry item in quests)
				{
					Debug.Log(string.Format("key: {0}, value: {1}", item.Key, item.Value));
					
					Quest quest = QuestManager.Instance.GetQuest(Convert.ToInt32(item.Key));
					
					quest.IsOpen = true;
					quest.Stars = (int)item.Value;
					quest.IsSync = true;
				}
			}

			// The profile is saved before ApplyButton runs, so the page's layout and labels
			// reflect the newly loaded name.
			UserProfile.Instance.Save();
			
			MessageWindow.Instance.Show(LocalizationManager.Instance.sucesfullyEnteredProfile, true);

			ApplyButton ();
		});
	}
}
