/*
 * Shows one tutorial step: Show plays a sound, activates the page and lays out a pointer, button,
 * glow and text panel from a TutorialItem, each toggled by its own flag; Hide deactivates the
 * page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : MonoBehaviour
{
    [SerializeField] private RectTransform pointer;
    [SerializeField] private RectTransform button;
    [SerializeField] private RectTransform glow;
    [SerializeField] private RectTransform textPanel;
    [SerializeField] private Text text;

    public void Show(TutorialItem tutorialItem)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.tutorialPageAudioClip);
        this.gameObject.SetActive(true);
        this.pointer.gameObject.SetActive(tutorialItem.isShowPointer);
        // Positions are set even for hidden pieces, so each Show fully overwrites the previous
        // step's layout.
        this.pointer.localPosition = tutorialItem.pointerPosition;
        this.button.gameObject.SetActive(tutorialItem.isShowButton);
        this.button.localPosition = tutorialItem.buttonPosition;
        this.button.sizeDelta = tutorialItem.buttonSize;
        this.glow.gameObject.SetActive(tutorialItem.isShowGlow);
        this.glow.localPosition = tutorialItem.glowPosition;
        this.textPanel.gameObject.SetActive(tutorialItem.isShowText);
        this.textPanel.transform.localPosition = tutorialItem.textPosition;
        this.text.text = tutorialItem.text;
    }

    public void Hide()
    {
        // Child flags stay as they were set until the next Show.
        this.gameObject.SetActive(false);
    }
}
