/*
 * Fills the loss window's title, description and tip with localized texts, then shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestLossWindow : Window
{
    [SerializeField] private Text titleText = null;
    [SerializeField] private Text descriptionText = null;
    [SerializeField] private Text tipText = null;

    public void Show(Quest quest)
    {
        titleText.text = LocalizationManager.Instance.taskNotComplete;
        // The loss type's integer value indexes both localized arrays, so each needs an entry for
        // it.
        descriptionText.text = LocalizationManager.Instance.questLossTexts[(int)quest.LossType];
        tipText.text = LocalizationManager.Instance.questLossTipTexts[(int)quest.LossType];

        Show();
    }
}
