/*
 * Places a label at a world position under a parent and sets its main text and colour, both
 * defaulting to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPopUpText : MonoBehaviour
{
	[SerializeField]
	private Text text = null;
	[SerializeField]
	private Text topText = null;

	/// <summary>
	/// Shared colours that callers can pass as color or topColor.
	/// </summary>
	public static Color greenColor = new Color(0, 0.647f, 0.144f);
	public static Color redColor = new Color(1, 0, 0);

	public void Show(Vector3 position, Transform parentTransform, string text, string topText = null, Color? color = null, Color? topColor = null)
	{
		transform.position = position;
		transform.parent = parentTransform;

		this.text.text = text;
		this.text.color = color != null ? color.Value : Color.white;

		// A null or empty topText hides the upper label instead of leaving stale text visible.
		if(!string.IsNullOrEmpty(topText))
		{
			this.topText.gameObject.SetActive(true);
			this.topText.text = topText;
			this.topText.color = topColor != null ? topColor.Value : Color.white;
		}
		else
		{
			this.topText.gameObject.SetActive(false);
		}
	}
}
