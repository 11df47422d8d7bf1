/*
 * A progress bar that scales its image width to time over timeMax, using the full size captured in
 * Start. It reports its end point by adding the current width to this object's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTimeLine : MonoBehaviour
{
	[SerializeField]
	private Image image = null;

	private Vector2 baseImageSize = new Vector2();
	private Vector2 currImageSize = new Vector2();

	private void Start()
	{
		baseImageSize = currImageSize = image.rectTransform.rect.size;
	}

	private void Update()
	{
		
	}

	public void SetTime(float time, float timeMax)
	{
		// Capping at timeMax keeps the bar from growing past its full width.
		if(time > timeMax)
		{
			time = timeMax;
		}

		if(time > 0)
		{
			currImageSize.x = (time / timeMax) * baseImageSize.x;
			image.rectTransform.sizeDelta = currImageSize;
		}
		else
		{
			image.rectTransform.sizeDelta = Vector2.zero;
		}
	}

	public Vector3 GetEndPosition()
	{
		Vector3 position = transform.position;
		position.x += currImageSize.x;
		
		return position;
	}
}
