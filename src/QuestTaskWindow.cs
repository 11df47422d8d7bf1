/*
 * Fills a task window with a numbered title, a quest's description and a random tip, and lets the
 * tip button draw another tip with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestTaskWindow : Window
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
        // Index is shown plus one, so a quest with Index 0 is labeled 1.
        titleText.text = LocalizationManager.Instance.task + " " + (quest.Index + 1);
        descriptionText.text = quest.Description;

        tipButtonText.text = LocalizationManager.Instance.tip;
        tipText.text = LocalizationManager.Instance.tipTexts[Random.Range(0, LocalizationManager.Instance.tipTexts.Length)];

        base.Show();
    }

    public void OnClickTipButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // Each draw is independent, so the same tip may come up again.
        tipText.text = LocalizationManager.Instance.tipTexts[Random.Range(0, LocalizationManager.Instance.tipTexts.Length)];
    }
}
