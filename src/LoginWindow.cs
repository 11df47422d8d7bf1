/*
 * Signs the player in either through an external login page in a web view or by registering a
 * typed name. The two social buttons load a login page in WebViewControl and listen for
 * OnLoadComplete. The handler then reads an error or a session_key from the loaded URL, and a
 * session key leads to LoadUser. LoadUser and RegistrationUser clear Player, UserProfile,
 * AchievementManager and QuestManager only after a good reply. They then fill UserProfile, save
 * it, hide this window and start the daily rewards check. Music is paused while the web view is
 * open and resumed when it closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginWindow : Window
{
    [SerializeField]
    private Button loginVkButton;
    [SerializeField]
    private Button loginFbButton;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private InputField loginInputField;

    public override void Show()
    {
        base.Show();

        text.text = LocalizationManager.Instance.orEnterName;
        loginVkButton.GetComponentInChildren<Text>().text = LocalizationManager.Instance.loginViaVk;
        loginFbButton.GetComponentInChildren<Text>().text = LocalizationManager.Instance.loginViaFacebook;

        // Outside Russian, the first social button is hidden and the rest of the layout moves to
        // fixed local positions to close the gap.
        if (LocalizationManager.Instance.Language != SystemLanguage.Russian)
        {
            loginVkButton.gameObject.SetActive(false);

            loginFbButton.transform.localPosition = new Vector3(0, 132, 0);
            loginFbButton.transform.localScale = Vector3.one;
            text.transform.localPosition = new Vector3(0, 34.5f, 0);
            loginInputField.transform.localPosition = new Vector3(0, -57, 0);
            okButton.transform.localPosition = new Vector3(0, -216.5f, 0);
        }
    }

    public void OnClickLoginVkButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        AudioManager.Instance.PauseMusic(true);

        // Subscribed before Load, so the handler sees each page that finishes loading, including
        // the final redirect.
        WebViewControl.Instance.OnLoadComplete += OnLoadCompleteWebView;
        WebViewControl.Instance.CleanCookie(null);
        WebViewControl.Instance.Load("https://game-api.example/api.php?cmd=users.authVk");
        WebViewControl.Instance.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void OnClickLoginFbButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        AudioManager.Instance.PauseMusic(true);

        WebViewControl.Instance.OnLoadComplete += OnLoadCompleteWebView;
        WebViewControl.Instance.CleanCookie(null);
        WebViewControl.Instance.Load("https://game-api.example/api.php?cmd=users.authFb");
        WebViewControl.Instance.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void OnClickOkButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        AudioManager.Instance.PauseMusic(false);

        // The field text is sent without local checks. An empty name still goes out, and any
        // rejection comes back as a positive code.
        RegistrationUser(loginInputField.text);
    }

    private void OnLoadCompleteWebView(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            // '#' becomes '&' so values in a fragment split like query parameters.
            // "a?x=1#session_key=k" becomes "a?x=1&session_key=k".
            string url = webView.currentUrl.Replace("#", "&");

            // "error" is tested before "session_key", so a URL with both counts as a failure. A
            // page URL with neither word is ignored and the web view stays open.
            if (url.Contains("error"))
            {
                // Text after the first '?' is split into name=value pairs. In the error value, '+'
                // becomes a space, as in form encoding.
                string[] parts = url.Split(new char[] { '?' })[1].Split(new char[] { '&' });
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] subparts = parts[i].Split(new char[] { '=' });

                    if (subparts[0] == "error")
                    {
                        string message = subparts[1].Replace("+", " ");

                        WebViewControl.Destroy();

                        // Воспроизворим музыку
                        AudioManager.Instance.PauseMusic(false);

                        MessageWindow.Instance.Show("Error: " + message, true);
                        break;
                    }
                }
            }
            else if (url.Contains("session_key"))
            {
                string[] parts = url.Split(new char[] { '?' })[1].Split(new char[] { '&' });
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] subparts = parts[i].Split(new char[] { '=' });

                    if (subparts[0] == "session_key")
                    {
                        string sessionKey = subparts[1];

                        // The web view is destroyed before the profile request; from here the
                        // session key travels only in the form.
                        WebViewControl.Destroy();

                        // Воспроизворим музыку
                        AudioManager.Instance.PauseMusic(false);

                        LoadUser(sessionKey);
                        break;
                    }
                }
            }
        }
        else
        {
            // A failed page load resumes music, shows the error with its close option, and tears
            // down the web view.
            AudioManager.Instance.PauseMusic(false);
            MessageWindow.Instance.Show(errorMessage, true);
            WebViewControl.Destroy();
        }
    }

    private void LoadUser(string sessionKey)
    {
        // Stays up until replaced, since every branch below shows another message or hides it.
        MessageWindow.Instance.Show(LocalizationManager.Instance.loadingUserProfile);

        var form = new WWWForm();
        form.AddField("session_key", sessionKey);

        var httpRequest = new HTTP.Request("post", "https://game-api.example/api.php?cmd=users.get", form);
        httpRequest.Send((HTTP.Request request) =>
        {
            if (null == request.response)
            {
                MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
                return;
            }
            if (request.response.status != 200)
            {
                MessageWindow.Instance.Show(request.response.message, true);
                return;
            }
            
            Debug.Log(request.response.Text);

            System.Collections.Hashtable dict = request.response.Object;

            if (null == dict)
            {
                MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
                return;
            }
            if (0 < (int)dict["code"])
            {
                if (LocalizationManager.Instance.serverStatuses.ContainsKey((int)dict["code"]))
                {
                    MessageWindow.Instance.Show(LocalizationManager.Instance.serverStatuses[(int)dict["code"]], true);
                }
                else
                {
                    MessageWindow.Instance.Show((string)dict["message"], true);
                }
                return;
            }

            // Local progress is cleared only after the server accepted the session, so a failed
            // login leaves the previous profile in place.
            Player.Wipe();
            UserProfile.Instance.Wipe();
            AchievementManager.Instance.Wipe();
            QuestManager.Instance.Wipe();

            System.Collections.Hashtable data = (System.Collections.Hashtable)dict["data"];

            // Applied after the wipe, so the server's achievement state replaces rather than
            // merges with local state.
            AchievementManager.Instance.ApplyAchievements((string)data["achievments"]);

            UserProfile.Instance.SessionKey = sessionKey;

            System.Collections.Hashtable user = (System.Collections.Hashtable)data["user"];
            UserProfile.Instance.Id = (int)user["id"];
            UserProfile.Instance.Login = (string)user["login"];
            UserProfile.Instance.Name = (string)user["name"];
            UserProfile.Instance.PhotoUrl = (string)user["photo_url"];
            UserProfile.Instance.BestScore = (int)user["score"];

            // The as-cast means a missing or non-table "quests" is skipped. Keys go through
            // Convert.ToInt32, while values must be boxed ints. Each listed quest is opened, given
            // its star count and marked as synced.
            System.Collections.Hashtable quests = data["quests"] as System.Collections.Hashtable;
            if (null != quests && quests.Count > 0)
            {
                foreach (DictionaryEntry pair in quests)
                {
                    Debug.Log(string.Format("key: {0}, value: {1}", pair.Key, pair.Value));

                    var quest = QuestManager.Instance.GetQuest(System.Convert.ToInt32(pair.Key));
                    quest.IsOpen = true;
                    quest.Stars = (int)pair.Value;
                    quest.IsSync = true;
                }
            }

            // Saved once after every field from the reply is set.
            UserProfile.Instance.Save();

            // The daily rewards check starts only when the player closes the success message; this
            // window hides straight away.
            MessageWindow.Instance.Show(LocalizationManager.Instance.sucesfullyEnteredProfile, true, () =>
            {
                MessageWindow.Instance.Hide();
                DailyRewardsWindow.Instance.Process();
            });

            Hide();
        });
    }

    private void RegistrationUser(string login)
    {
        MessageWindow.Instance.Show(LocalizationManager.Instance.registrationUser);
        
        var form = new WWWForm();
        form.AddField("login", login);
        
        var httpRequest = new HTTP.Request("post", "https://game-api.example/api.php?cmd=users.registration", form);
        httpRequest.Send((HTTP.Request request) =>
        {
            if (null == request.response)
            {
                MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
                return;
            }
            if (request.response.status != 200)
            {
                MessageWindow.Instance.Show(request.response.message, true);
                return;
            }

            System.Collections.Hashtable dict = request.response.Object;

            if (null == dict)
            {
                MessageWindow.Instance.Show(LocalizationManager.Instance.checkInternetConnection, true);
                return;
            }
            if (0 < (int)dict["code"])
            {
                if (LocalizationManager.Instance.serverStatuses.ContainsKey((int)dict["code"]))
                {
                    MessageWindow.Instance.Show(LocalizationManager.Instance.serverStatuses[(int)dict["code"]], true);
                }
                else
                {
                    MessageWindow.Instance.Show((string)dict["message"], true);
                }
                return;
            }

            Player.Wipe();
            UserProfile.Instance.Wipe();
            AchievementManager.Instance.Wipe();
            QuestManager.Instance.Wipe();

            System.Collections.Hashtable data = (System.Collections.Hashtable)dict["data"];
            // Registration fills only the session key, id and login. Name, photo, score, quests
            // and achievements keep their wiped values.
            UserProfile.Instance.SessionKey = (string)data["session_key"];

            System.Collections.Hashtable user = (System.Collections.Hashtable)data["user"];
            UserProfile.Instance.Id = (int)user["id"];
            UserProfile.Instance.Login = (string)user["login"];
            UserProfile.Instance.Save();

            // Unlike LoadUser, no success message is shown; the daily rewards check starts at
            // once.
            MessageWindow.Instance.Hide();
            Hide();
            DailyRewardsWindow.Instance.Process();
        });
    }
}
