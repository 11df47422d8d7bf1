/*
 * Out-of-energy dialog offering a store button and a rewarded Unity Ads video. Show fills in
 * localized text and keeps the video button disabled until the ad cooldown in Player.LastDateAds
 * has passed and an ad is ready. A click records the time, shows the ad and reports the outcome
 * through videoResultEvent. Callers subscribe after each Show, since Hide clears both events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class EnergyWindow : Window
{
    [SerializeField]
    private Text
        titleText;

    [SerializeField]
    private Text
        descriptionText;

    [SerializeField]
    private Button
        videoButton;

    public static EnergyWindow Instance { get; private set; }

    public delegate void VideoResultDelegate(bool isReward);

    public event ClickButtonDelegate clickStoreButtonEvent;
    public event VideoResultDelegate videoResultEvent;

    private void Awake()
    {
        // Instance is set before the object is deactivated, so the hidden window can still be
        // reached and shown.
        Instance = this;
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();

        titleText.text = LocalizationManager.Instance.energyEnded;
        descriptionText.text = LocalizationManager.Instance.energyEndedDescription;

        videoButton.interactable = false;
        // Ticks compare directly: the button can turn on only once the last ad time plus
        // ADS_DELTA_TIME is in the past.
        if (Player.LastDateAds + Settings.ADS_DELTA_TIME < System.DateTime.UtcNow.Ticks)
        {
            StartCoroutine(WaitVideoAd());
        }
    }

    public override void Hide()
    {
        // Clearing subscribers keeps a handler attached during one opening from firing during a
        // later one.
        videoResultEvent = null;
        clickStoreButtonEvent = null;

        StopCoroutine(WaitVideoAd());

        base.Hide();
    }

    private IEnumerator WaitVideoAd()
    {
        // Polls once a second until the rewarded placement is ready, then enables the button.
        while (!Advertisement.IsReady(Settings.UNITY_ADS_REWARDED_VIDEO))
        {
            yield return new WaitForSeconds(1.0f);
        }

        videoButton.interactable = true;
    }

    public void OnClickStoreButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickStoreButtonEvent != null)
        {
            clickStoreButtonEvent();
        }

        Hide();
    }

    public void OnClickVideoButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (Advertisement.IsReady(Settings.UNITY_ADS_REWARDED_VIDEO))
        {
            // The cooldown starts at the click, and disabling the button blocks a second show
            // while the ad plays.
            Player.LastDateAds = System.DateTime.UtcNow.Ticks;
            videoButton.interactable = false;

            Advertisement.Show(Settings.UNITY_ADS_REWARDED_VIDEO, new ShowOptions()
            {
                resultCallback = VideoShowResult
            });
        }
    }

    private void VideoShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a fully watched video counts as rewarded; skipped or failed videos report
            // false.
            case ShowResult.Finished:
                videoResultEvent(true);
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                videoResultEvent(false);
                break;
        }
    }
}
