/*
 * One quest button in a list. Set stores the index and star count; when the item is open, it picks
 * sprites[star] and shows the 1-based number only for zero stars, and closed items are
 * deactivated. ShowAnimation waits, then plays "Show", adding a reward sound and the overflow
 * image for starred items. OnEndAnimation then stops the animator for starred items, or switches
 * unstarred ones to "Loop". A click plays a sound and raises onClickEvent with the stored index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiQuestItem : MonoBehaviour
{
	[SerializeField]
	private RectTransform rectTransform = null;
	[SerializeField]
	private Sprite[] sprites = null;
	[SerializeField]
	private Image image = null;
	[SerializeField]
	private Text numberText = null;
	[SerializeField]
	private Animator animator = null;
	[SerializeField]
	private Image overflowImage = null;

	public delegate void OnClickDelegate(int index); 
	public event OnClickDelegate onClickEvent;

	private int index;
	private int star;

	private int showHash = Animator.StringToHash("Show");
	private int loopHash = Animator.StringToHash("Loop");

	public RectTransform RectTransform
	{
		get
		{
			return rectTransform;
		}
	}

	public void Set(int index, int star, bool isOpen)
	{
		this.index = index;
		this.star = star;

		if(isOpen)
		{
			gameObject.SetActive(true);

			overflowImage.gameObject.SetActive(false);

			// star indexes sprites directly, so sprites needs an entry for every star count passed
			// in.
			image.sprite = sprites[star];

			if(star == 0)
			{
				numberText.gameObject.SetActive(true);
				numberText.text = (index + 1).ToString();
			}
			else
			{
				numberText.gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public IEnumerator ShowAnimation(float wait)
	{
		animator.enabled = false;
		image.gameObject.SetActive(false);
		overflowImage.gameObject.SetActive(false);

		yield return new WaitForSeconds(wait);

		if(star > 0)
		{
			AudioManager.Instance.PlaySound(AudioCollection.Instance.rewardAudioClip);

			overflowImage.gameObject.SetActive(true);
		}

		animator.enabled = true;
		animator.PlayInFixedTime(showHash);
	}

	public void OnClickButton()
	{
		AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

		if(onClickEvent != null)
		{
			onClickEvent(index);
		}
	}

	public void OnEndAnimation()
	{
		if(star > 0)
		{
			animator.enabled = false;

			overflowImage.gameObject.SetActive(false);
		}
		else
		{
			animator.PlayInFixedTime(loopHash);
		}
	}
}
