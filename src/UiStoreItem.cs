/*
 * A store row that shows a product's icon, description and price. On click it passes its stored
 * productId to the delegate given to Set, which replaces any earlier delegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStoreItem : MonoBehaviour
{
	[SerializeField]
	private Image iconImage = null;
	[SerializeField]
	private Text descriptionText = null;
	[SerializeField]
	private Button priceButton = null;
	[SerializeField]
	private Text priceText = null;

	private string productId;

	public delegate void ClickButtonDelegate(string productId);
	private event ClickButtonDelegate clickButton;

	public void Set(string productId, Sprite sprite, string description, string price, ClickButtonDelegate clickButton)
	{
		this.productId = productId;

		iconImage.sprite = sprite;

		descriptionText.text = description;

		priceText.text = price;

		this.clickButton = clickButton;
	}

	public void DisableButton()
	{
		// Only ever disables; nothing here turns the button back on.
		priceButton.interactable = false;
	}

	public void OnClickButton()
	{
		if(clickButton != null)
		{
			clickButton(productId);
		}
	}
}
