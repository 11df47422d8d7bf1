/*
 * Places a label at a world position under the given parent and sets its text, using white when no
 * colour is passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPopUpDigit : MonoBehaviour
{
	[SerializeField]
	private Text text = null;

	public void Show(Vector3 position, Transform parentTransform, string text, Color? color = null)
	{
		transform.position = position;
		transform.parent = parentTransform;

		this.text.color = color != null ? color.Value : Color.white;
		this.text.text = text;
	}
}
