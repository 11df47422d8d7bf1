/*
 * A daily-reward entry that shows either with its "Show" animation and a sound, or instantly with
 * the animator off and the overflow image hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDailyRewardsItem : MonoBehaviour
{
	[SerializeField]
	private Image overflowImage = null;
	[SerializeField]
	private Animator animator = null;

	private int showHash = Animator.StringToHash("Show");

	private void Awake()
	{
		// The animator starts off so nothing plays until Show asks for it.
		animator.enabled = false;
		overflowImage.gameObject.SetActive(false);
	}

	public void Show(bool isAnimation)
	{
		gameObject.SetActive(true);

		if (isAnimation)
		{
			AudioManager.Instance.PlaySound(AudioCollection.Instance.close3AudioClip);

			animator.enabled = true;
			animator.Play(showHash);
		}
		else
		{
			animator.enabled = false;

			overflowImage.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
