/*
 * A window where the player picks a boost before confirming. Show takes a single callback, fills
 * in the owned count for each boost and the localized names, clears any highlight and disables OK.
 * Each boost button click then highlights that choice, shows its description and enables OK only
 * if the player owns at least one of it. OK reports the chosen boost and Cancel reports None
 * through the same callback, which Hide drops.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostSelectWindow : Window
{
    public delegate void ClickButtonDelegate(E_BoostType boostType);
    /// <summary>
    /// Holds the caller's callback between Show and Hide; null means clicks on OK or Cancel do
    /// nothing.
    /// </summary>
    private event ClickButtonDelegate clickOkButton;

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Image[] boostSelects;
    [SerializeField]
    private Text[] boostCounts;
    [SerializeField]
    private Text[] boostNames;
    [SerializeField]
    private Text boostDescription;
    [SerializeField]
    private Button okButton;

    /// <summary>
    /// Kept between clicks so OnClickOkButton can report the last boost chosen; its int value also
    /// indexes boostSelects and boostDescriptions.
    /// </summary>
    private E_BoostType currBoostType = E_BoostType.None;
    //----------------------------------------------
    public void Show(ClickButtonDelegate clickOkButton)
    {
        base.Show();

        // Cleared before adding so a window shown again keeps only the newest callback, not every
        // past subscriber.
        this.clickOkButton = null;
        this.clickOkButton += clickOkButton;

        titleText.text = LocalizationManager.Instance.boostSelect;
        // Count slots are fixed by position: 0 is step, 1 is time, 2 is color, matching the enum
        // order that OnClickBoostButton uses to index boostSelects.
        boostCounts[0].text = Player.BoostStepCount.ToString();
        boostCounts[1].text = Player.BoostTimeCount.ToString();
        boostCounts[2].text = Player.BoostColorCount.ToString();
        // Runs over boostSelects.Length, so boostNames and the localized name list need at least
        // that many entries.
        for (int i = 0; i < boostSelects.Length; ++i)
        {
            boostNames[i].text = LocalizationManager.Instance.boostNames[i];
        }

        for (int i = 0; i < boostSelects.Length; ++i)
        {
            boostSelects[i].gameObject.SetActive(false);
        }
        // OK stays off until a boost with stock is picked, so a fresh window cannot confirm a
        // stale choice.
        okButton.interactable = false;

        boostDescription.text = LocalizationManager.Instance.boostSelectTip;
    }
    //------------------
    public override void Hide()
    {
        clickOkButton = null;
        base.Hide();
    }
    //----------------
    public void OnClickBoostButton(int index)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The button's index is cast straight to the enum, so button indices must match
        // E_BoostType values.
        currBoostType = (E_BoostType)index;

        for (int i = 0; i < boostSelects.Length; ++i)
        {
            boostSelects[i].gameObject.SetActive(false);
        }

        // For None nothing is highlighted and the description keeps its previous text.
        if (currBoostType != E_BoostType.None)
        {
            boostSelects[(int)currBoostType].gameObject.SetActive(true);
            boostDescription.text = LocalizationManager.Instance.boostDescriptions[(int)currBoostType];
        }

        okButton.interactable = false;

        // For example, picking time while BoostTimeCount is 0 still highlights it and shows its
        // text, but OK stays disabled.
        switch(currBoostType)
        {
            case E_BoostType.BoostStep:
                if (Player.BoostStepCount > 0)
                {
                    okButton.interactable = true;
                }
                break;
            case E_BoostType.BoostTime:
                if (Player.BoostTimeCount > 0)
                {
                    okButton.interactable = true;
                }
                break;
            case E_BoostType.BoostColor:
                if (Player.BoostColorCount > 0)
                {
                    okButton.interactable = true;
                }
                break;
        }
    }
    //-------------------
    public void OnClickOkButton()
    {
        if (clickOkButton != null)
        {
            clickOkButton(currBoostType);
        }
    }
    //-------------------
    public void OnClickCancelButton()
    {
        if (clickOkButton != null)
        {
            // Cancel goes through the OK callback with None, so the caller tells the two apart by
            // the value alone.
            clickOkButton(E_BoostType.None);
        }
    }
}
