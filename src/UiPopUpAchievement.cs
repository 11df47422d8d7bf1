/*
 * An achievement pop-up that activates itself, sets its text and plays its animation. IsShow stays
 * true until OnHideAnimation clears it and deactivates the object. OnShowAnimation plays the
 * pop-up sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPopUpAchievement : MonoBehaviour
{
	[SerializeField]
	private Text text = null;
	[SerializeField]
	private Animation _animation = null;

	private bool isShow = false;

	public void Show(string text)
	{
		gameObject.SetActive(true);

		this.text.text = text;

		_animation.Play();

		isShow = true;
	}

	public bool IsShow()
	{
		return isShow;
	}

	public void OnShowAnimation()
	{
		AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsTimeAudioClip);
	}

	public void OnHideAnimation()
	{
		isShow = false;

		gameObject.SetActive(false);
	}
}
