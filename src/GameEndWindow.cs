/*
 * Fills the game-over window and then refreshes its leaderboard from the server. It first posts
 * the local best score, adopts the server's score if that is higher, and then downloads the nearby
 * ladder into the panels. Any connection, status or error-code failure falls back to showing only
 * the local best score in the middle panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameEndWindow : Window
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text scoreLabelText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private UiLiderboardItem[] liderboardPanels;
	[SerializeField]
	private GameObject loading;

    public void Show(int score)
    {
        titleText.text = LocalizationManager.Instance.timeIsUp;
        scoreLabelText.text = LocalizationManager.Instance.yourScore;
        scoreText.text = score.ToString();
		loading.GetComponent<Text>().text = LocalizationManager.Instance.loading;

        // Starts the upload, which hides the panels and shows loading before the window becomes
        // visible.
        UploadBestScore(UserProfile.Instance.BestScore);

        base.Show();
    }

	private void ShowLoading()
	{
		loading.SetActive(true);

		for (int i = 0; i < liderboardPanels.Length; i++)
		{
			liderboardPanels[i].gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Uses panel 1 as the single visible row and hides panels 0 and 2. This needs at least three
    /// panels.
    /// </summary>
    private void ShowBestScore(int bestScore)
	{
		loading.SetActive(false);
		liderboardPanels[1].gameObject.SetActive(true);
        liderboardPanels[1].Set("-", LocalizationManager.Instance.yourBestScore, string.Empty, bestScore.ToString(), true);
        liderboardPanels[0].gameObject.SetActive(false);
        liderboardPanels[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// Posts the best score with the session key. The ladder is requested only after this upload
	/// succeeds.
	/// </summary>
	private void UploadBestScore(int bestScore)
	{
		ShowLoading();

        // Upload best score
        WWWForm form = new WWWForm();
		form.AddField("session_key", UserProfile.Instance.SessionKey);
		form.AddField("score", bestScore);

		HTTP.Request httpRequest = new HTTP.Request("post", "https://game-server.example/api.php?cmd=users.setScore", form);
		httpRequest.Send((request) =>
			{
				// check connection error
				if (request.response == null || request.response.status != 200)
				{
					ShowBestScore(UserProfile.Instance.BestScore);
					return;
				}

				Hashtable Response = request.response.Object;

				// check json parse
				if (Response == null || (int)Response["code"] > 0)
				{
					ShowBestScore(UserProfile.Instance.BestScore);
					return;
				}

				Hashtable data = (Hashtable)Response["data"];
				int newScore = (int)data["score"];

				// The server's score replaces the local best only if it is higher, and it is saved
				// right away.
				if (newScore > bestScore)
				{
					UserProfile.Instance.BestScore = newScore;
                    UserProfile.Instance.Save();
				}

				LoadLocalLadder();
			});
    }

	private void LoadLocalLadder()
	{
        // Download local ladder
        WWWForm form = new WWWForm();
		form.AddField("session_key", UserProfile.Instance.SessionKey);

		HTTP.Request httpRequest = new HTTP.Request("post", "https://game-server.example/api.php?cmd=users.getLocalLadder", form);
		httpRequest.Send((request) =>
			{
				// check connection error
				if (request.response == null || request.response.status != 200)  {
					ShowBestScore(UserProfile.Instance.BestScore);
					return;
				}

				Hashtable Response = request.response.Object;

				// check json parse
				if (Response == null || (int)Response["code"] > 0) {
					// Error code 2003 marks the profile's access token as invalid before falling
					// back.
					if (Response != null && (int)Response["code"] == 2003) {
						UserProfile.Instance.IsAccessTokenValid = false;
					}

					ShowBestScore(UserProfile.Instance.BestScore);
					return;
				}

				Hashtable data = (Hashtable)Response["data"];
				ArrayList users = (ArrayList)data["users"];

				// Fills one panel for each user returned, so the response must not list more users
				// than there are panels. Panels beyond the count stay hidden from ShowLoading.
				for (int i = 0; i < users.Count; i++)
				{
					Hashtable ht = (Hashtable)users[i];
					LeaderboardItem item = new LeaderboardItem();
					item.id = (int)ht["id"];
					item.position = (int)ht["position"];
					item.login = (string)ht["login"];
					item.name = (string)ht["name"];
					item.photoUrl = (string)ht["photo_url"];
					item.score = (int)ht["score"];

                    liderboardPanels[i].gameObject.SetActive(true);

                    if (item.id == UserProfile.Instance.Id) {
                        // Shows the display name, or the login when the name is empty. The current
                        // user's row is highlighted.
                        liderboardPanels[i].Set(item.position.ToString(), string.IsNullOrEmpty(item.name) ? item.login : item.name, item.photoUrl, item.score.ToString(), true);

                        // Only the current user's own position unlocks the rank achievements.
                        if (item.position <= 300) { AchievementManager.Instance.Complete(E_AchievementID.Spartan); }
                        if (item.position <= 100) { AchievementManager.Instance.Complete(E_AchievementID.Centurion); }
                        if (item.position <= 10) { AchievementManager.Instance.Complete(E_AchievementID.Epic); }
                        if (item.position <= 3) { AchievementManager.Instance.Complete(E_AchievementID.Legend); }
                        if (item.position == 1) { AchievementManager.Instance.Complete(E_AchievementID.Champion); }
                    } else {
                        liderboardPanels[i].Set(item.position.ToString(), string.IsNullOrEmpty(item.name) ? item.login : item.name, item.photoUrl, item.score.ToString(), false);
                    }
                }

				loading.SetActive(false);
                AchievementManager.Instance.UploadAchievements();
            });
    }
}
