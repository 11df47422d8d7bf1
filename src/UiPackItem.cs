/*
 * A pack tile showing collected stars out of a maximum, or blank text for coming-soon packs.
 * ShowAnimation is a coroutine: it hides the image and text, waits, then plays a sound and the
 * "Show" state. OnEndAnimation switches the animator off again. A click shows a message chosen
 * from the values stored by Set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiPackItem : MonoBehaviour
{
	[SerializeField]
	private Image image = null;
	[SerializeField]
	private Text starsText = null;
	[SerializeField]
	private Animator animator = null;

	private int starMax;
	private bool isComingSoon;

	private int showHash = Animator.StringToHash("Show");

	public void Set(int star, int starMax, bool isComingSoon = false)
	{
		this.starMax = starMax;
		this.isComingSoon = isComingSoon;

		if (isComingSoon)
		{
			starsText.text = string.Empty;
		}
		else
		{
			// For example, star 7 and starMax 12 display "7/12".
			starsText.text = star + "/" + starMax;
		}
	}

	public IEnumerator ShowAnimation(float wait)
	{
		image.gameObject.SetActive(false);
		starsText.gameObject.SetActive(false);

		yield return new WaitForSeconds(wait);

		AudioManager.Instance.PlaySound(AudioCollection.Instance.close3AudioClip);

		animator.enabled = true;
		animator.PlayInFixedTime(showHash);
	}

	public void OnClickButton()
	{
		if(isComingSoon)
		{
			MessageWindow.Instance.Show(LocalizationManager.Instance.comingSoon, true);
		}
		else
		{
			// The localized text is formatted with starMax as its first argument.
			MessageWindow.Instance.Show(string.Format(LocalizationManager.Instance.needCollectStars, starMax), true);
		}
	}

	public void OnEndAnimation()
	{
		animator.enabled = false;
	}
}
