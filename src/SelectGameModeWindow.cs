/*
 * A window for choosing quest or classic mode. It shows localized labels, raises the chosen mode's
 * event, then hides, and hiding drops every subscriber.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGameModeWindow : Window 
{
	[SerializeField]
	Text titleText;
	[SerializeField]
	Text questText;
	[SerializeField]
	Text classicText;

	public event Window.ClickButtonDelegate clickQuestButtonEvent;
	public event Window.ClickButtonDelegate clickClassicButtonEvent;

	public override void Show ()
	{
		base.Show ();
		
		titleText.text = LocalizationManager.Instance.selectGameMode;
		questText.text = LocalizationManager.Instance.quest;
		classicText.text = LocalizationManager.Instance.classic;
	}

	public override void Hide ()
	{
		// Subscribers are cleared on every hide, so callers must subscribe again before each Show,
		// as MenuInterface does on every Play click.
		clickQuestButtonEvent = null;
		clickClassicButtonEvent = null;
		base.Hide ();
	}

	//BUTTON
	
	public void OnClickQuestButton ()
	{
		AudioManager.Instance.PlaySound (AudioCollection.Instance.clickAudioClip);
		
		// The event is raised before Hide because Hide nulls it.
		if (clickQuestButtonEvent != null)
			clickQuestButtonEvent.Invoke ();
		
		Hide ();
	}
	
	public void OnClickClassicButton ()
	{
		AudioManager.Instance.PlaySound (AudioCollection.Instance.clickAudioClip);
		
		if (clickClassicButtonEvent != null)
			clickClassicButtonEvent.Invoke ();
		
		Hide ();
	}
}
