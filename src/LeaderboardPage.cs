/*
 * Displays the top of the server leaderboard. Show hides every panel and first uploads the local
 * best score. LoadLeaderboard fetches the list only after that upload succeeds. Both requests
 * handle errors the same way, leaving text in meassageText: a connection hint when there is no
 * response, the HTTP message for a non-200 status, and a localized or server message for a
 * positive code. On success up to 13 entries fill the panels and the message is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPage : Page
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text meassageText;
    [SerializeField]
    private UiLiderboardItem[] liderboardPanels;

    #region Methods

    public override void Show()
    {
        base.Show();

        titleText.text = LocalizationManager.Instance.leaderboards;
        meassageText.text = LocalizationManager.Instance.loading;

        for (int i = 0; i < liderboardPanels.Length; i++)
        {
            // Only panels filled by the current reply are enabled again, so rows from an earlier
            // visit never linger.
            liderboardPanels[i].gameObject.SetActive(false);
        }

        UploadBestScore(UserProfile.Instance.BestScore);
    }

    private void UploadBestScore(int bestScore)
    {
        meassageText.gameObject.SetActive(true);
        meassageText.text = LocalizationManager.Instance.loading;

        var form = new WWWForm();
        form.AddField("session_key", UserProfile.Instance.SessionKey);
        form.AddField("score", bestScore);

        var httpRequest = new HTTP.Request("post", "https://game-api.example/api.php?cmd=users.setScore", form);
        httpRequest.Send((HTTP.Request request) =>
        {
            if (null == request.response)
            {
                meassageText.text = LocalizationManager.Instance.checkInternetConnection;
                return;
            }
            if (request.response.status != 200)
            {
                meassageText.text = request.response.message;
                return;
            }

            System.Collections.Hashtable dict = request.response.Object;

            // A reply that does not parse to an object returns silently and leaves the loading
            // text showing.
            if (null == dict)
            {
                return;
            }
            if (0 < (int)dict["code"])
            {
                // A localized text is used for codes listed in serverStatuses; any other code
                // shows the server's own "message".
                if (LocalizationManager.Instance.serverStatuses.ContainsKey((int)dict["code"]))
                {
                    meassageText.text = LocalizationManager.Instance.serverStatuses[(int)dict["code"]];
                }
                else
                {
                    meassageText.text = (string)dict["message"];
                }
                return;
            }

            System.Collections.Hashtable data = (System.Collections.Hashtable)dict["data"];
            int bestScoreServer = (int)data["score"];

            // The server value replaces the local one only when higher. Local 1200 with server
            // 1500 saves 1500; local 1500 with server 1200 keeps 1500.
            if (bestScoreServer > bestScore)
            {
                UserProfile.Instance.BestScore = bestScoreServer;
                UserProfile.Instance.Save();
            }

            // The list is requested only after the score upload succeeded, so any upload error
            // stops the whole sequence.
            LoadLeaderboard();
        });
    }

    private void LoadLeaderboard()
    {
        var form = new WWWForm();
        form.AddField("session_key", UserProfile.Instance.SessionKey);

        var httpRequest = new HTTP.Request("post", "https://game-api.example/api.php?cmd=users.getScores", form);
        httpRequest.Send((HTTP.Request request) =>
        {
            if (null == request.response)
            {
                meassageText.text = LocalizationManager.Instance.checkInternetConnection;
                return;
            }
            if (request.response.status != 200)
            {
                meassageText.text = request.response.message;
                return;
            }

            System.Collections.Hashtable dict = request.response.Object;

            if (null == dict)
            {
                return;
            }
            if (0 < (int)dict["code"])
            {
                if (LocalizationManager.Instance.serverStatuses.ContainsKey((int)dict["code"]))
                {
                    meassageText.text = LocalizationManager.Instance.serverStatuses[(int)dict["code"]];
                }
                else
                {
                    meassageText.text = (string)dict["message"];
                }
                return;
            }

            System.Collections.Hashtable data = (System.Collections.Hashtable)dict["data"];
            System.Collections.ArrayList users = (System.Collections.ArrayList)data["users"];

            for (int i = 0; i < users.Count; i++)
            {
                // At most 13 users are shown, whatever the reply holds.
                if (i >= 13)
                {
                    break;
                }

                System.Collections.Hashtable user = (System.Collections.Hashtable)users[i];

                var liderboardItem = new LeaderboardItem();
                liderboardItem.id = (int)user["id"];
                liderboardItem.position = (int)user["position"];
                liderboardItem.login = (string)user["login"];
                liderboardItem.name = (string)user["name"];
                liderboardItem.photoUrl = (string)user["photo_url"];
                liderboardItem.score = (int)user["score"];

                liderboardPanels[i].gameObject.SetActive(true);
                // The entry whose id equals the signed-in user's id passes true as the last
                // argument; every other entry passes false.
                if (liderboardItem.id == UserProfile.Instance.Id)
                {
                    // The display name falls back to the login when name is null or empty.
                    liderboardPanels[i].Set(liderboardItem.position.ToString(), string.IsNullOrEmpty(liderboardItem.name) ? liderboardItem.login : liderboardItem.name, liderboardItem.photoUrl, liderboardItem.score.ToString(), true);
                }
                else
                {
                    liderboardPanels[i].Set(liderboardItem.position.ToString(), string.IsNullOrEmpty(liderboardItem.name) ? liderboardItem.login : liderboardItem.name, liderboardItem.photoUrl, liderboardItem.score.ToString(), false);
                }
            }

            // Hidden only after every row is filled; each error path returns earlier and leaves
            // its message visible.
            meassageText.gameObject.SetActive(false);
        });
    }

    #endregion
}
