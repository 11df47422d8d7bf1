/*
 * Fills the quest-complete window: it sets the title, grants a one-unit reward the first time a
 * quest is won, grades the run into one to three stars from the time value, and reveals the stars
 * through delayed coroutines. The quest's star count is replaced only when beaten, and the quest
 * is then flagged unsynced.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QuestWinWindow : Window
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private StarControl[] starControls;
    [SerializeField]
    private Button nextButton;


    public void Show(Quest quest, float time)
    {
        base.Show();

        titleText.text = LocalizationManager.Instance.taskComplete;

        // Stars is still zero only before a first win is recorded; the code below raises it to at
        // least one, so the reward is granted once.
        if (quest.RewardType != E_RewardType.None && quest.Stars == 0)
        {
            switch (quest.RewardType)
            {
                case E_RewardType.Energy:
                    Player.AddEnergy(1);
                    break;
                case E_RewardType.BoostStep:
                    Player.BoostStepCount++;
                    break;
                case E_RewardType.BoostTime:
                    Player.BoostTimeCount++;
                    break;
                case E_RewardType.BoostColor:
                    Player.BoostColorCount++;
                    break;
            }
                
            StartCoroutine(ShowRewardPage(quest.RewardType, 1, 3f));
        }

        // Assumes starControls holds at least three entries.
        for (int i = 0; i < 3; i++)
        {
            starControls[i].Hide();
        }

        int stars = 0;

        // More time means more stars: with TimeStar3 60 and TimeStar2 30, a time of 45 gives 2 and
        // 10 gives 1.
        if (time >= quest.TimeStar3)
        {
            stars = 3;
        }
        else if(time >= quest.TimeStar2)
        {
            stars = 2;
        }
        else
        {
            stars = 1;
        }

        for (int i = 0; i < stars; i++)
        {
            // Star i appears after 1 + 0.5i seconds, so three stars show at 1, 1.5 and 2 seconds.
            StartCoroutine(ShowStar(i, i * 0.5f + 1f));
        }

        if (quest.Stars < stars)
        {
            quest.Stars = stars;
            quest.IsSync = false;
            QuestManager.isShowStars = true;
        }   
	}

    IEnumerator ShowStar(int index, float wait)
    {
        yield return new WaitForSeconds(wait);
        starControls[index].Show(0f);
    }

    IEnumerator ShowRewardPage(E_RewardType rewardType, int rewardCount, float wait)
    {
        yield return new WaitForSeconds(wait);

        RewardWindow.Instance.Show(rewardType, rewardCount);
    }

    public override void Hide()
    {
        StopCoroutine("ShowStar");
        base.Hide();
    }

}
