/*
 * Fills a pause window from localized strings and a quest's description, shows a random tip, and
 * lets the tip button draw another with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPauseWindow : Window
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text tipButtonText;
    [SerializeField]
    private Text tipText;

    public void Show(Quest quest)
    {
        titleText.text = LocalizationManager.Instance.pause;
        descriptionText.text = quest.Description;

        tipButtonText.text = LocalizationManager.Instance.tip;
        // Int Random.Range excludes its upper bound, so the index stays in range; tipTexts must
        // not be empty.
        tipText.text = LocalizationManager.Instance.tipTexts[Random.Range(0, LocalizationManager.Instance.tipTexts.Length)];

        base.Show();
    }

    public void OnClickTipButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        tipText.text = LocalizationManager.Instance.tipTexts[Random.Range(0, LocalizationManager.Instance.tipTexts.Length)];
    }
}
