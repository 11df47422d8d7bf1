/*
 * Shows a scrollable list of 28 achievements. Show sets the title and loading text, hides the
 * list, and calls LoadAchievements. LoadAchievements posts the session key and, on a good reply,
 * passes the returned achievement string to AchievementManager. Every outcome ends in
 * ShowAchievements, success or any failure, so the list still appears from locally held state when
 * the request fails. Rows are built once on the first display, then reused and refreshed each
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPage : Page
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text meassageText;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private UiAchievementItem achievementItemPrefab;

    /// <summary>
    /// Filled once by CreateAchievementItems; a Count of zero means the rows are not built yet.
    /// UpdateAchievementItems reads indices 0 to 27, so the list must hold 28 items.
    /// </summary>
    private List<UiAchievementItem> achievementItems = new List<UiAchievementItem>();

    public override void Show()
    {
        base.Show();

        titleText.text = LocalizationManager.Instance.achievements;
        meassageText.text = LocalizationManager.Instance.loading;
        // Stays hidden until ShowAchievements, so rows from an earlier visit are not visible under
        // the loading text.
        scrollRect.gameObject.SetActive(false);

        LoadAchievements();
    }

    private void LoadAchievements()
    {
        meassageText.gameObject.SetActive(true);
        meassageText.text = LocalizationManager.Instance.loading;

        var form = new WWWForm();
        form.AddField("session_key", UserProfile.Instance.SessionKey);

        var httpRequest = new HTTP.Request("post", "https://game-api.example/api.php?cmd=users.getAchievments", form);
        httpRequest.Send((HTTP.Request request) =>
        { 
            // No response or a non-200 status does not show an error; the list is drawn from the
            // state AchievementManager already holds.
            if (null == request.response || request.response.status != 200)
            {
                ShowAchievements();
                return;
            }

            System.Collections.Hashtable dict = request.response.Object;

            if (null == dict)
            {
                ShowAchievements();
                return;
            }
            // A positive "code" is treated as a server error. Zero or a negative code goes on to
            // read "data". The cast expects a boxed int.
            if (0 < (int)dict["code"])
            {
                ShowAchievements();
                return;
            }

            System.Collections.Hashtable data = (System.Collections.Hashtable)dict["data"];

            // The key is spelled "achievments" and must match the reply exactly.
            AchievementManager.Instance.ApplyAchievements((string)data["achievments"]);

            ShowAchievements();
        });
    }

    private void ShowAchievements()
    {
        meassageText.gameObject.SetActive(false);
        scrollRect.gameObject.SetActive(true);

        if (0 == achievementItems.Count)
        {
            CreateAchievementItems();
        }

        UpdateAchievementItems();

        // In normalized coordinates 1 is the top, so every visit starts scrolled to the first row.
        scrollRect.verticalNormalizedPosition = 1;
     }

    private void CreateAchievementItems()
    {
        // Устанавливаем первоначальную позицию
        var localPosition = Vector3.zero;
        var rectTransform = achievementItemPrefab.GetComponent<RectTransform>();
        
        // Rows are stacked downward, each one prefab height below the last. With a height of 100
        // they sit at y = 0, -100, ..., -2700.
        for (int i = 0; i < 28; i++)
        {
            var item = Instantiate(achievementItemPrefab);
            item.transform.SetParent(scrollRect.content);
            item.transform.localPosition = localPosition;
            achievementItems.Add(item);

            localPosition.y -= rectTransform.sizeDelta.y;
        }

        var sizeDelta = scrollRect.content.sizeDelta;
        // Content height covers all 28 rows so the ScrollRect can reach the last one. The count
        // must match the loop above and UpdateAchievementItems.
        sizeDelta.y = 28 * rectTransform.sizeDelta.y;
        scrollRect.content.sizeDelta = sizeDelta;
    }

    private void UpdateAchievementItems()
    {
        for (int i = 0; i < 28; i++)
        {
            var panelItem = achievementItems[i];
            // Row i shows the achievement whose E_AchievementID value is i, so the enum's first 28
            // values set the display order.
            var achievement = AchievementManager.Instance.GetAchievement((E_AchievementID)i);
            var name = achievement.Name;

            // Only incomplete achievements get a progress suffix. For example, Blacksmith with 37
            // games played becomes "Name (37/100)". Several achievements share one counter with
            // different targets, and these targets are display only, because completion comes from
            // IsComplete.
            if (!achievement.IsComplete)
            {
                switch (achievement.AchievementID)
                {
                    case E_AchievementID.Discoverer:
                        name += string.Format(" ({0}/{1})", Player.GamesPlayedCount, 1);
                        break;
                    case E_AchievementID.Blacksmith:
                        name += string.Format(" ({0}/{1})", Player.GamesPlayedCount, 100);
                        break;
                    case E_AchievementID.Mason:
                        name += string.Format(" ({0}/{1})", Player.GamesPlayedCount, 500);
                        break;
                    case E_AchievementID.Disciple:
                        name += string.Format(" ({0}/{1})", Player.Stage21StepsOrLessCount, 100);
                        break;
                    case E_AchievementID.Grandmaster:
                        name += string.Format(" ({0}/{1})", Player.Stage21StepsOrLessCount, 500);
                        break;
                    case E_AchievementID.Pathfinder:
                        name += string.Format(" ({0}/{1})", Player.Stage17StepsOrLessCount, 50);
                        break;
                    case E_AchievementID.Jeweller:
                        name += string.Format(" ({0}/{1})", Player.StageEqual21StepsCount, 50);
                        break;
                    case E_AchievementID.Hawkeye:
                        name += string.Format(" ({0}/{1})", Player.StageEqual21StepsCount, 100);
                        break;
                    case E_AchievementID.Sniper:
                        name += string.Format(" ({0}/{1})", Player.StageEqual21StepsCount, 250);
                        break;
                }
            }

            panelItem.Set(name, achievement.Description, achievement.IsComplete);
        }
    }
}
