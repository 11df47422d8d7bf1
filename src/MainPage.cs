/*
 * Main menu page. Each button handler plays the shared click sound and then raises its matching
 * event, so the subscribers decide where to navigate. The back-button override also offers to quit
 * the game when Escape is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPage : Page
{
    // Event declarations
    public event ClickButtonDelegate clickPlayButtonEvent;
    public event ClickButtonDelegate clickAchievementButtonEvent;
    public event ClickButtonDelegate clickLeaderboardButtonEvent;
    public event ClickButtonDelegate clickStoreButtonEvent;
    public event ClickButtonDelegate clickSettingsButtonEvent;

    public void OnClickPlayButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        // The null check skips the call when nothing is subscribed, which would otherwise throw a
        // NullReferenceException.
        if (clickPlayButtonEvent != null)
        {
            clickPlayButtonEvent();
        }
    }

    public void OnClickAchievementButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickAchievementButtonEvent != null)
        {
            clickAchievementButtonEvent();
        }
    }

    public void OnClickLeaderboardButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickLeaderboardButtonEvent != null)
        {
            clickLeaderboardButtonEvent();
        }
    }

    public void OnClickStoreButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickStoreButtonEvent != null)
        {
            clickStoreButtonEvent();
        }
    }

    public void OnClickSettingsButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickSettingsButtonEvent != null)
        {
            clickSettingsButtonEvent();
        }
    }

    public override void OnClickBackButton()
    {
        // The base back-button behaviour runs before the quit check.
        base.OnClickBackButton();

        // Handles the escape key to confirm and quit.
        if (Input.GetKeyDown(KeyCode.Escape) && !MessageWindow.Instance.IsActive && !DailyRewardsWindow.Instance.IsActive && !RewardWindow.Instance.IsActive)
        {
            // The prompt appears only on the frame Escape goes down and while the message,
            // daily-rewards and reward windows are all closed, so a second prompt never stacks on
            // an open window.
            MessageWindow.Instance.Show(LocalizationManager.Instance.youSureQuit, true, null, delegate ()
            {
                // This runs only from the confirm callback, and Unity ignores it inside the
                // editor.
                Application.Quit();
            });
        }
    }
}
