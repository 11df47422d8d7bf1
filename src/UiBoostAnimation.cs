/*
 * Shows a boost banner: Show activates the object, sets the boost's sprite and localized name, and
 * plays the "Show" animator state; Hide deactivates it and turns off the animator. OnEndAnimation
 * only calls Hide, which closes the banner.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiBoostAnimation : MonoBehaviour
{
    [SerializeField]
    private Image boostImage;
    [SerializeField]
    private Image overflowImage;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Text boostNameText;
    [SerializeField]
    private Sprite[] boostSprites;

    private int showHash = Animator.StringToHash("Show");


    public void Show(E_BoostType boostType)
    {
        gameObject.SetActive(true);
        // The enum's integer value indexes both boostSprites and boostNames, so both arrays must
        // follow E_BoostType's order and cover every value.
        boostImage.sprite = boostSprites[(int)boostType];
        boostNameText.text = LocalizationManager.Instance.boostNames[(int)boostType];
        animator.enabled = true;
        animator.Play(showHash);
    }


    public void Hide()
    {
        gameObject.SetActive(false);
        animator.enabled = false;
    }


    public void OnEndAnimation()
    {
        Hide();
    }
}
