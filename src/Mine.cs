using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mine mark on a chip, with the steps left before it goes off.
/// </summary>
public class Mine : MonoBehaviour
{
	[SerializeField]
	private Text timerText = null;

	public void Show(bool isShow)
	{
		gameObject.SetActive(isShow);
	}

	public void Set(int timer)
	{
		timerText.text = timer.ToString();
	}
}
