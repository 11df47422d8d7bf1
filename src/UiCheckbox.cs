/*
 * Toggles a checkbox icon: setting IsChecked stores the state and swaps between onSprite and
 * offSprite, Awake applies the stored state once, and SetLabelText sets the caption.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiCheckbox : MonoBehaviour
{
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text label;


    private bool isChecked;


    private void Awake()
    {
        // isChecked is not serialized, so it starts false and Awake shows offSprite unless
        // IsChecked was already set.
        if (isChecked)
        {
            icon.sprite = onSprite;
        } else
        {
            icon.sprite = offSprite;
        }
    }

    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
        set
        {
            isChecked = value;

            if (isChecked)
            {
                icon.sprite = onSprite;
            }
            else
            {
                icon.sprite = offSprite;
            }
        }
    }


    public void SetLabelText(string text)
    {
        label.text = text;
    }
}
