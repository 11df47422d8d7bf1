/*
 * Shows the quest map. Each time it opens, it stretches to screen width, refreshes energy, opens
 * the next quest when earned, scrolls to the current quest and queues reveal animations. Update
 * keeps the energy count and the refill countdown current. Tapping a quest starts the quest scene
 * while energy remains and otherwise offers energy through the shared energy window.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPage : Page
{
	[SerializeField]
	RectTransform rectTransform;
	[SerializeField]
	Text energyText;
	[SerializeField]
	Text timerText;
	[SerializeField]
	ScrollRect scrollRect;
	[SerializeField]
	Image startImage;
	[SerializeField]
	UiQuestItem[] questItems;
	[SerializeField]
	UiPackItem[] packItems;

	/// <summary>
	/// Guards InitPage, so item click handlers are subscribed only once across repeated Show calls.
	/// </summary>
	bool isInit;

	public event Page.ClickButtonDelegate clickEnergyButtonEvent;

	public override void Show ()
	{
		base.Show ();
		
		Vector2 sizeDelta = rectTransform.sizeDelta;
		sizeDelta.x = Screen.width * CameraControl.screenScale;
		rectTransform.sizeDelta = sizeDelta;

		energyText.text = Player.Energy.ToString();
		timerText.text = string.Empty;

		// Setting Main here means the Store's back button, reached through this page's energy
		// button, does not reload the Quest scene.
		SceneControl.Instance.PrevSceneId = E_SceneID.Main;

		if (!isInit) 
		{
			InitPage();
		}

		UpdatePage();
		
		QuestManager.Instance.UploadQuests();
	}

	void Update ()
	{
		base.Update ();

		energyText.text = Player.Energy.ToString();

		if(EnergyTimer.Instance.leftSeconds > 0)
		{
			// For example, 125 seconds gives minutes 2 and seconds 5, shown as "2:05" because
			// seconds below 10 get a leading zero.
			int minutes = EnergyTimer.Instance.leftSeconds / 60;
			int seconds = EnergyTimer.Instance.leftSeconds - minutes*60;
			timerText.text = string.Format("{0} {1}:{2}", 
				LocalizationManager.Instance.nextIn, 
				minutes, 
				(seconds<10) ? "0"+seconds : seconds.ToString());
		}
		else
		{
			timerText.text = string.Empty;
		}
	}

	void InitPage ()
	{
		isInit = true;

		for(int i=0; i<questItems.Length; i++)
		{
			questItems[i].onClickEvent += OnClickQuestItemButton;
		}
	}

	void UpdatePage ()
	{
		Quest lastQuest = QuestManager.Instance.GetLastQuest();

		int currQuestIndex = QuestManager.Instance.CurrQuestIndex;
		int lastQuestIndex = lastQuest.Index;
		int nextIndex = lastQuestIndex + 1;
		// Read before OpenNextQuest so a quest opened by that call can be detected. When the last
		// quest is the final one, nextIndex is out of range and this is false.
		bool wasNextOpen = (nextIndex < QuestManager.Instance.GetQuestCount()) ? QuestManager.Instance.GetQuest(nextIndex).IsOpen : false;
		
		bool isOpened = QuestManager.Instance.OpenNextQuest(lastQuestIndex);

		// ScrollRect
		float pos = 1f / (scrollRect.content.rect.width - scrollRect.viewport.rect.width) * (questItems[currQuestIndex].RectTransform.anchoredPosition.x - scrollRect.viewport.rect.width / 2);
		
		if(pos<0)
			pos = 0;
		if(pos>1)
			pos = 1;
		
		scrollRect.horizontalNormalizedPosition = pos;
		
		
		for(int i=0; i<packItems.Length; i++)
		{
			packItems[i].gameObject.SetActive(false);
		}
		
		// While the first quest has no stars, the start marker is shown and the first item
		// animates.
		if(QuestManager.Instance.GetQuest(0).Stars == 0)
		{
			startImage.gameObject.SetActive(true);
			StartCoroutine(questItems[0].ShowAnimation(0.5f));
		}
		else
		{
			startImage.gameObject.SetActive(false);
		}
		
		for(int i=0; i<questItems.Length; i++)
		{
			Quest quest = QuestManager.Instance.GetQuest(i);
			questItems[i].Set(quest.Index, quest.Stars, quest.IsOpen);
		}
		
		// Animations are staggered: the current quest's stars start at 0.5 seconds, a newly opened
		// quest 2 seconds later, and the pack item after that.
		float timeAnimation = 0.5f;
		
		if(QuestManager.isShowStars)
		{
			QuestManager.isShowStars = false;
			
			StartCoroutine(questItems[currQuestIndex].ShowAnimation(timeAnimation));
			timeAnimation += 2f;
		}

		if(!wasNextOpen && isOpened)
		{
			StartCoroutine(questItems[nextIndex].ShowAnimation(timeAnimation));
			timeAnimation += 2f;
		}

		int currPackIndex = QuestManager.Instance.CurrPackIndex() + 1;

		// The pack item appears only when nextIndex is a multiple of PACK_QUEST_COUNT, meaning the
		// last quest closes a pack. Its star threshold is currPackIndex times PACK_STARS_COUNT.
		if(nextIndex%QuestManager.PACK_QUEST_COUNT == 0)
		{
			packItems[currPackIndex].gameObject.SetActive(true);
			
			if(currPackIndex >= QuestManager.PACK_COUNT)
			{
				packItems[currPackIndex].Set(QuestManager.Instance.GetStars(), currPackIndex*QuestManager.PACK_STARS_COUNT, true);
			}
			else
			{
				packItems[currPackIndex].Set(QuestManager.Instance.GetStars(), currPackIndex*QuestManager.PACK_STARS_COUNT, false);
			}
			
			if(lastQuest.Stars == 0)
			{
				StartCoroutine(packItems[currPackIndex].ShowAnimation(timeAnimation));
			}
		}
	}

	void OnClickQuestItemButton(int index)
	{
		// With energy, the tapped index becomes the current quest before the scene loads. A
		// rewarded video grants one energy and closes the window.
		if (Player.Energy > 0) 
		{
			QuestManager.Instance.CurrQuestIndex = index;
			SceneControl.Instance.LoadScene(E_SceneID.Quest);
		} 
		else if (!EnergyWindow.Instance.IsActive)
		{			
			// Handlers are added only when the shared window is not open yet; hiding the window
			// drops them.
			EnergyWindow.Instance.videoResultEvent += delegate(bool isReward) {
				if(isReward){
					Player.AddEnergy(1);
					EnergyWindow.Instance.Hide();
				}
			};

			EnergyWindow.Instance.clickStoreButtonEvent += delegate {
				OnClickEnergyButton();
			};

			EnergyWindow.Instance.Show ();
		}
	}

	//BUTTON

	public void OnClickEnergyButton()
	{
		// MenuInterface routes this event to the Store page. The energy window's store button also
		// ends up here.
		if (clickEnergyButtonEvent != null)
			clickEnergyButtonEvent.Invoke ();
	}
}
