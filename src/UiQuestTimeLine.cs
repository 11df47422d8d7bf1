/*
 * A timeline bar whose width is elapsed time as a share of timeMax. Two separator marks sit at the
 * 3-star and 2-star times, and the sprite is chosen by which threshold the time has reached. Start
 * records the full bar size that all scaling uses, so it must run before UpdateSeparator or
 * SetTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiQuestTimeLine : MonoBehaviour
{
	[SerializeField]
	private Image timelineImage = null;
	[SerializeField]
	private Image[] separatorImages = null;
	[SerializeField]
	private Sprite[] timelineSprites = null;

	private Vector2 baseImageSize = new Vector2();
	private Vector2 currImageSize = new Vector2();

	private void Start()
	{
		baseImageSize = currImageSize = timelineImage.rectTransform.rect.size;
	}

	public void UpdateSeparator(float timeStar3, float timeStar2, float timeMax)
	{
		Vector2 pos = separatorImages[0].rectTransform.anchoredPosition;
		// For example, a 400-wide bar with timeMax 60 and timeStar3 15 places this mark at x =
		// 400/60*15 = 100.
		pos.x = (baseImageSize.x / timeMax) * timeStar3;
		separatorImages[0].rectTransform.anchoredPosition = pos;

		pos = separatorImages[1].rectTransform.anchoredPosition;
		pos.x = (baseImageSize.x / timeMax) * timeStar2;
		separatorImages[1].rectTransform.anchoredPosition = pos;
	}

	public void SetTime(float time, float timeStar3, float timeStar2, float timeMax)
	{
		if(time > timeMax)
		{
			time = timeMax;
		}

		if(time > 0)
		{
			currImageSize.x = (time / timeMax) * baseImageSize.x;

			timelineImage.rectTransform.sizeDelta = currImageSize;

			// Sprite 2 is used below timeStar2, sprite 1 from timeStar2 up to timeStar3, and
			// sprite 0 from timeStar3 on. This order relies on timeStar2 not exceeding timeStar3.
			if(time < timeStar2)
			{
				timelineImage.sprite = timelineSprites[2];
			}
			else if(time < timeStar3)
			{
				timelineImage.sprite = timelineSprites[1];
			}
			else
			{
				timelineImage.sprite = timelineSprites[0];
			}
		}
		else
		{
			timelineImage.rectTransform.sizeDelta = Vector2.zero;
		}
	}

	public Vector3 GetEndPosition()
	{
		Vector3 position = transform.position;
		position.x += currImageSize.x;

		return position;
	}
}
