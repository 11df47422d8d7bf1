/*
 * Fills one achievement row: chooses the active or inactive icon from the completion flag and
 * writes the name and description texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiAchievementItem : MonoBehaviour
{
    [SerializeField]
    private Sprite iconInactiveSprite;
    [SerializeField]
    private Sprite iconActiveSprite;

    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text descriptionText;

    public void Set(string name, string description, bool isComplete)
    {
        if(isComplete == true)
        {
            iconImage.sprite = iconActiveSprite;
        }
        else
        {
            iconImage.sprite = iconInactiveSprite;
        }
        nameText.text = name;
        descriptionText.text = description;
    }
}
