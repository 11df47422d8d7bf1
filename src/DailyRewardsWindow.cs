/*
 * Runs a monthly daily-login reward calendar. Process compares today's UTC date with the stored
 * cycle start and last claim date, then restarts or advances the day counter and calls Show. Show
 * redraws the calendar cells and grants the reward for the reached day. The state sits in
 * ObscuredPrefs under three keys, so it persists between sessions. Instance is set in Awake and
 * must exist before other code calls Process.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardsWindow : Window
{
    /// <summary>
    /// Process never raises Day past DAY_MAX - 1 = 24, which is also the last rewarded case in
    /// Show.
    /// </summary>
    public const int DAY_MAX = 25;

    public static DailyRewardsWindow Instance
    {
        get;
        private set;
    }

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private UiDailyRewardsItem[] dailyRewardsItems;
    [SerializeField]
    private Text dateStartText;
    [SerializeField]
    private Text dateEndText;

    private DateTime StartDateTime
    {
        // A missing key yields 0 ticks, i.e. DateTime.MinValue. EndDateTime is then long past, so
        // the first Process call starts a new cycle.
        get { return new DateTime(ObscuredPrefs.GetLong("daily_rewards_start_date", 0)); }
        set { ObscuredPrefs.SetLong("daily_rewards_start_date", value.Ticks); }
    }

    private DateTime EndDateTime
    {
        // A cycle lasts one calendar month from StartDateTime, using AddMonths, so its length in
        // days depends on the month.
        get { return StartDateTime.AddMonths(1); }
    }

    private DateTime LastDateTime
    {
        get { return new DateTime(ObscuredPrefs.GetLong("daily_rewards_last_date", 0)); }
        set { ObscuredPrefs.SetLong("daily_rewards_last_date", value.Ticks); }
    }

    /// <summary>
    /// Static and zero-based. It is both the index of today's cell in dailyRewardsItems and the key
    /// of the reward switch in Show.
    /// </summary>
    private static int Day
    {
        get { return ObscuredPrefs.GetInt("daily_rewards_day", 0); }
        set { ObscuredPrefs.SetInt("daily_rewards_day", value); }
    }

    private void Awake()
    {
        Instance = this;

        // Deactivated right after Instance is registered, so the window stays hidden until it is
        // shown.
        gameObject.SetActive(false);
    }

    //--------------------------------------------------------------------------

    public void Process()
    {
        // An expired or never-started cycle restarts at Day 0 with start and last dates both set
        // to today. Day 0 has no reward case, so the first day only shows the calendar.
        if (EndDateTime <= DateTime.UtcNow.Date)
        {
            Day = 0;
            LastDateTime = StartDateTime = System.DateTime.UtcNow.Date;

            Show();
        }
        else if (DateTime.UtcNow.Date >= LastDateTime.AddDays(1) && Day < DAY_MAX - 1)
        {
            LastDateTime = System.DateTime.UtcNow.Date;
            Day++;

            Show();
        }
    }

    public override void Show()
    {
        base.Show();

        this.titleText.text = LocalizationManager.Instance.dailyRewards;
        this.dateStartText.text = string.Format(LocalizationManager.Instance.dateStart, string.Format("{0:dd.MM.yy}", StartDateTime));
        this.dateEndText.text = string.Format(LocalizationManager.Instance.dateEnd, string.Format("{0:dd.MM.yy}", EndDateTime));

        // All cells are hidden first. Then cells 0 to Day-1 are shown as earlier days without
        // animation.
        for (int i = 0; i < dailyRewardsItems.Length; i++)
        {
            dailyRewardsItems[i].Hide();
        }

        for (int i = 0; i < Day; i++)
        {
            dailyRewardsItems[i].Show(false);
        }

        // The cell at Day is revealed after 1 second; the reward window follows after 2 seconds.
        StartCoroutine(ShowDailyRewardsItemAnimation(Day + 1, 1f));

        // The counters change at once, before the delayed animation runs. Days not listed, such as
        // 0, 2 or 21, give nothing.
        switch (Day)
        {
            case 1:
                Player.BoostStepCount++;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostStep, 1, 2f));
                break;
            case 3:
                Player.BoostTimeCount++;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostTime, 1, 2f));
                break;
            case 5:
                Player.BoostColorCount++;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostColor, 1, 2f));
                break;
            case 7:
                Player.AddEnergy(1);
                StartCoroutine(ShowRewardAnimation(E_RewardType.Energy, 1, 2f));
                break;
            case 9:
                Player.BoostStepCount += 2;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostStep, 2, 2f));
                break;
            case 11:
                Player.BoostTimeCount++;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostTime, 1, 2f));
                break;
            case 13:
                Player.BoostColorCount++;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostColor, 1, 2f));
                break;
            case 15:
                Player.AddEnergy(2);
                StartCoroutine(ShowRewardAnimation(E_RewardType.Energy, 2, 2f));
                break;
            case 17:
                Player.BoostStepCount += 2;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostStep, 2, 2f));
                break;
            case 19:
                Player.BoostTimeCount += 2;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostTime, 2, 2f));
                break;
            case 22:
                Player.BoostTimeCount += 3;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostTime, 3, 2f));
                break;
            case 23:
                Player.BoostStepCount += 3;
                StartCoroutine(ShowRewardAnimation(E_RewardType.BoostStep, 3, 2f));
                break;
            case 24:
                Player.AddEnergy(3);
                StartCoroutine(ShowRewardAnimation(E_RewardType.Energy, 3, 2f));
                break;
        }
    }

    private IEnumerator ShowDailyRewardsItemAnimation(int index, float wait)
    {
        yield return new UnityEngine.WaitForSeconds(wait);

        // Reads Day when the wait ends rather than using its index argument.
        dailyRewardsItems[Day].Show(true);
    }

    private IEnumerator ShowRewardAnimation(E_RewardType rewardType, int rewardCount, float wait)
    {
        yield return new UnityEngine.WaitForSeconds(wait);

        // Only displays a reward that Show has already added to Player.
        RewardWindow.Instance.Show(rewardType, rewardCount);
    }
}
