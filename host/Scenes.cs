using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The five scenes of the build (E_SceneID) and the resources, as Unity's scene files would hold
/// them: objects, serialized fields, button calls and animation clips.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Full width of the time lines' image.
	/// </summary>
	public const float TIME_LINE_WIDTH = 480;

	public static void Register()
	{
		Lengths["dailyRewardsItems"] = DailyRewardsWindow.DAY_MAX;
		Lengths["questItems"] = 54;
		Lengths["packItems"] = 4;
		Lengths["starControls"] = 3;
		Lengths["boostSelects"] = 3;
		Lengths["boostCounts"] = 3;
		Lengths["boostNames"] = 3;
		Lengths["separatorImages"] = 2;

		Engine.BeginBuild((int)E_SceneID.Main);
		Resources.Register("WindowAnimator", Controller("WindowAnimator",
			Clip("ShowWindow", 0.3f, "OnEndShowAnimation"),
			Clip("HideWindow", 0.3f, "OnEndHideAnimation")));
		Resources.Register("Prefabs/AudioCollection", Engine.MakeAsset(Add<AudioCollection>(null, "AudioCollection").gameObject));
		Engine.EndBuild();

		SceneManager.Register((int)E_SceneID.Main, "Main", BuildMain);
		SceneManager.Register((int)E_SceneID.Menu, "Menu", BuildMenu);
		SceneManager.Register((int)E_SceneID.Quest, "Quest", BuildQuest);
		SceneManager.Register((int)E_SceneID.Game, "Game", BuildGame);
		SceneManager.Register((int)E_SceneID.Tutorial, "Tutorial", BuildTutorial);
	}

	//--------------------------------------------------------------------------

	static void BuildMain()
	{
		SceneControl sceneControl = new GameObject("SceneControl").AddComponent<SceneControl>();
		Set(sceneControl, "defaultSceneId", E_SceneID.Menu);
		Fill(sceneControl);

		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.AddComponent<GUILayer>();
		camera.AddComponent<FlareLayer>();
		camera.AddComponent<Physics2DRaycaster>();
		camera.AddComponent<CameraControl>();

		new GameObject("FpsCounter").AddComponent<FpsCounter>();

		AchievementManager achievementManager = new GameObject("AchievementManager").AddComponent<AchievementManager>();
		UiPopUpAchievement popUp = Add<UiPopUpAchievement>(achievementManager.gameObject, "popUpAchievement");
		Get<Animation>(popUp, "_animation").clip = new AnimationClip("PopUpAchievement", 3f,
			new AnimationEvent(0f, "OnShowAnimation"), new AnimationEvent(3f, "OnHideAnimation"));
		Set(achievementManager, "popUpAchievement", popUp);

		new GameObject("EnergyTimer").AddComponent<EnergyTimer>();

		MessageWindow messageWindow = Add<MessageWindow>(null, "MessageWindow");
		Click(messageWindow, "closeButton", "OnClickCloseButton");
		Click(messageWindow, "okButton", "OnClickOkButton");
		Click(messageWindow, "cancelButton", "OnClickCancelButton");

		RewardWindow rewardWindow = new GameObject("RewardWindow").AddComponent<RewardWindow>();
		Image rewardImage = Add<Image>(rewardWindow.gameObject, "rewardImage");
		Set(rewardWindow, "rewardImage", rewardImage);
		Animator rewardAnimator = rewardImage.gameObject.AddComponent<Animator>();
		rewardAnimator.runtimeAnimatorController = Controller("Reward", Clip("ShowReward", 0.5f));
		Set(rewardWindow, "rewardAnimator", rewardAnimator);
		Fill(rewardWindow);
		Click(rewardWindow, "backButton", "OnClickBackButton");

		DailyRewardsWindow dailyRewardsWindow = Add<DailyRewardsWindow>(null, "DailyRewardsWindow");
		foreach (UiDailyRewardsItem item in Get<UiDailyRewardsItem[]>(dailyRewardsWindow, "dailyRewardsItems"))
		{
			Get<Animator>(item, "animator").runtimeAnimatorController = Controller("DailyRewardsItem", Clip("Show", 0.5f));
		}
		Click(dailyRewardsWindow, "backButton", "OnClickBackButton");

		EnergyWindow energyWindow = Add<EnergyWindow>(null, "EnergyWindow");
		Click(energyWindow, "videoButton", "OnClickVideoButton");
		Click(energyWindow, "storeButton", "OnClickStoreButton");
		Click(energyWindow, "backButton", "OnClickBackButton");
	}

	//--------------------------------------------------------------------------

	static void BuildMenu()
	{
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<MenuControl>();
		MenuInterface menuInterface = menu.AddComponent<MenuInterface>();

		AchievementPage achievementPage = Child(menu, "achievementPage").AddComponent<AchievementPage>();
		UiAchievementItem achievementItem = Add<UiAchievementItem>(null, "AchievementItem");
		((RectTransform)achievementItem.transform).sizeDelta = new Vector2(500, 100);
		Set(achievementPage, "achievementItemPrefab", Engine.MakeAsset(achievementItem));
		Set(menuInterface, "achievementPage", Fill(achievementPage));

		StorePage storePage = Child(menu, "storePage").AddComponent<StorePage>();
		UiStoreItem storeItem = Add<UiStoreItem>(null, "StoreItem");
		Click(storeItem, "priceButton", "OnClickButton");
		Set(storePage, "storeItemPrefab", Engine.MakeAsset(storeItem));
		Set(menuInterface, "storePage", Fill(storePage));
		Click(storePage, "restoreButton", "OnClickRestoreButton");

		Lengths["liderboardPanels"] = 13;
		Fill(menuInterface);

		MainPage mainPage = Get<MainPage>(menuInterface, "mainPage");
		Click(mainPage, "playButton", "OnClickPlayButton");
		Click(mainPage, "achievementsButton", "OnClickAchievementButton");
		Click(mainPage, "leaderboardButton", "OnClickLeaderboardButton");
		Click(mainPage, "storeButton", "OnClickStoreButton");
		Click(mainPage, "settingsButton", "OnClickSettingsButton");

		SettingsPage settingsPage = Get<SettingsPage>(menuInterface, "settingsPage");
		Get<Slider>(settingsPage, "musicSlider").onValueChanged.AddPersistentListener(settingsPage, "OnMusicValueChanged");
		Get<Slider>(settingsPage, "soundSlider").onValueChanged.AddPersistentListener(settingsPage, "OnSoundValueChanged");
		Wire(Get<UiCheckbox>(settingsPage, "muteCheckbox").gameObject.AddComponent<Button>(), settingsPage, "OnClickMuteCheckbox");
		Click(settingsPage, "loginFbButton", "OnClickLoginFbButton");
		Click(settingsPage, "loginVkButton", "OnClickLoginVkButton");

		QuestPage questPage = Get<QuestPage>(menuInterface, "questPage");
		UiQuestItem[] questItems = Get<UiQuestItem[]>(questPage, "questItems");
		for (int i = 0; i < questItems.Length; i++)
		{
			Get<Animator>(questItems[i], "animator").runtimeAnimatorController = Controller("QuestItem", Clip("Show", 0.5f, "OnEndAnimation"), Clip("Loop", 1f));
			((RectTransform)questItems[i].transform).anchoredPosition = new Vector2(100 * i, 0);
			Wire(questItems[i].gameObject.AddComponent<Button>(), questItems[i], "OnClickButton");
		}
		foreach (UiPackItem packItem in Get<UiPackItem[]>(questPage, "packItems"))
		{
			Get<Animator>(packItem, "animator").runtimeAnimatorController = Controller("PackItem", Clip("Show", 0.5f, "OnEndAnimation"));
			Wire(packItem.gameObject.AddComponent<Button>(), packItem, "OnClickButton");
		}
		ScrollRect questScroll = Get<ScrollRect>(questPage, "scrollRect");
		questScroll.content.sizeDelta = new Vector2(100 * questItems.Length, 800);
		questScroll.viewport.sizeDelta = new Vector2(540, 800);
		Click(questPage, "energyButton", "OnClickEnergyButton");

		foreach (Page page in menu.GetComponentsInChildren<Page>(true))
		{
			if (page != mainPage)
			{
				Click(page, "backButton", "OnClickBackButton");
			}
		}

		SelectGameModeWindow selectGameModeWindow = Get<SelectGameModeWindow>(menuInterface, "selectGameModeWindow");
		Click(selectGameModeWindow, "questButton", "OnClickQuestButton");
		Click(selectGameModeWindow, "classicButton", "OnClickClassicButton");
		Click(selectGameModeWindow, "backButton", "OnClickBackButton");
		selectGameModeWindow.gameObject.SetActive(false);

		LoginWindow loginWindow = Get<LoginWindow>(menuInterface, "loginWindow");
		Click(loginWindow, "loginVkButton", "OnClickLoginVkButton");
		Click(loginWindow, "loginFbButton", "OnClickLoginFbButton");
		Click(loginWindow, "okButton", "OnClickOkButton");
		loginWindow.gameObject.SetActive(false);

		Get<Image>(menuInterface, "shadowImage").gameObject.SetActive(false);
	}

	//--------------------------------------------------------------------------

	static void BuildQuest()
	{
		BuildGrid();
		GameObject quest = new GameObject("Quest");
		QuestControl questControl = quest.AddComponent<QuestControl>();
		QuestInterface questInterface = quest.AddComponent<QuestInterface>();
		QuestTutorialControl questTutorialControl = quest.AddComponent<QuestTutorialControl>();
		BuildBoard(quest);

		Set(questControl, "lineRainPrefab", LineRainPrefab());
		Fill(questControl);
		UiBoostAnimation boostAnimation = Get<UiBoostAnimation>(questControl, "boostAnimation");
		Get<Animator>(boostAnimation, "animator").runtimeAnimatorController = Controller("BoostAnimation", Clip("Show", 1.5f, "OnEndAnimation"));
		boostAnimation.gameObject.SetActive(false);

		// The score counter writes into the score text, which goal tasks fill with their count.
		Text scoreText = Add<Text>(quest, "scoreText");
		Set(questInterface, "scoreText", scoreText);
		Set(questInterface, "uiScore", scoreText.gameObject.AddComponent<UiScore>());
		SetPopUpPrefabs(questInterface);
		Fill(questInterface);
		GetIn<Image>(questInterface, "uiTimeLine", "timelineImage").rectTransform.sizeDelta = new Vector2(TIME_LINE_WIDTH, 20);
		ClickIn(questInterface, "questPlayPage", "pauseButton", "OnClickPauseButton");

		QuestTaskWindow taskWindow = Get<QuestTaskWindow>(questInterface, "questTaskWindow");
		Click(taskWindow, "tipButton", "OnClickTipButton");
		Click(taskWindow, "nextButton", questInterface, "OnClickTaskNextButton");

		QuestPauseWindow pauseWindow = Get<QuestPauseWindow>(questInterface, "questPauseWindow");
		Click(pauseWindow, "tipButton", "OnClickTipButton");
		Click(pauseWindow, "resumeButton", questInterface, "OnClickResumeButton");
		Click(pauseWindow, "restartButton", questInterface, "OnClickRestartButton");
		Click(pauseWindow, "menuButton", questInterface, "OnClickMenuButton");

		BoostSelectWindow boostSelectWindow = Get<BoostSelectWindow>(questInterface, "boostSelectWindow");
		for (int i = 0; i < 3; i++)
		{
			Click(boostSelectWindow, "boostButton" + i, "OnClickBoostButton", i);
		}
		Click(boostSelectWindow, "okButton", "OnClickOkButton");
		Click(boostSelectWindow, "cancelButton", "OnClickCancelButton");

		QuestWinWindow winWindow = Get<QuestWinWindow>(questInterface, "questWinWindow");
		StarControl[] stars = Get<StarControl[]>(winWindow, "starControls");
		for (int i = 0; i < stars.Length; i++)
		{
			Set(stars[i], "starIndex", i);
			stars[i].gameObject.AddComponent<Image>().sprite = new Sprite("star");
			Get<Animator>(stars[i], "animator").runtimeAnimatorController = DefaultController("Star", new AnimationClip("Show", 0.6f,
				new AnimationEvent(0.2f, "OnPlaySound"), new AnimationEvent(0.6f, "OnEndAnimation")));
		}
		Click(winWindow, "nextButton", questInterface, "OnClickMenuButton");

		QuestLossWindow lossWindow = Get<QuestLossWindow>(questInterface, "questLossWindow");
		Click(lossWindow, "restartButton", questInterface, "OnClickRestartButton");
		Click(lossWindow, "menuButton", questInterface, "OnClickMenuButton");
		Click(lossWindow, "storeButton", questInterface, "OnClickStoreButton");

		Fill(questTutorialControl);
		TutorialPageButton(Get<TutorialPage>(questTutorialControl, "tutorialPage"), questTutorialControl);

		foreach (Window window in quest.GetComponentsInChildren<Window>(true))
		{
			window.gameObject.SetActive(false);
		}
	}

	//--------------------------------------------------------------------------

	static void BuildGame()
	{
		BuildGrid();
		GameObject game = new GameObject("Game");
		GameControl gameControl = game.AddComponent<GameControl>();
		GameInterface gameInterface = game.AddComponent<GameInterface>();
		BuildBoard(game);

		Set(gameControl, "lineRainPrefab", LineRainPrefab());
		SetPopUpPrefabs(gameInterface);
		Lengths["liderboardPanels"] = 3;
		Fill(gameInterface);
		ScoreText(Get<UiScore>(gameInterface, "uiScore"));
		GetIn<Image>(gameInterface, "uiTimeLine", "image").rectTransform.sizeDelta = new Vector2(TIME_LINE_WIDTH, 20);
		ClickIn(gameInterface, "gamePlayPage", "pauseButton", "OnClickPauseButton");

		GamePauseWindow pauseWindow = Get<GamePauseWindow>(gameInterface, "gamePauseWindow");
		Click(pauseWindow, "resumeButton", gameInterface, "OnClickResumeButton");
		Click(pauseWindow, "restartButton", gameInterface, "OnClickRestartButton");
		Click(pauseWindow, "menuButton", gameInterface, "OnClickMenuButton");

		GameEndWindow endWindow = Get<GameEndWindow>(gameInterface, "gameEndWindow");
		Get<GameObject>(endWindow, "loading").AddComponent<Text>();
		Click(endWindow, "restartButton", gameInterface, "OnClickRestartButton");
		Click(endWindow, "menuButton", gameInterface, "OnClickMenuButton");
		Click(endWindow, "leaderboardButton", gameInterface, "OnClickLiderboardButton");

		pauseWindow.gameObject.SetActive(false);
		endWindow.gameObject.SetActive(false);
	}

	//--------------------------------------------------------------------------

	static void BuildTutorial()
	{
		BuildGrid();
		GameObject tutorial = new GameObject("Tutorial");
		TutorialControl tutorialControl = tutorial.AddComponent<TutorialControl>();
		TutorialInterface tutorialInterface = tutorial.AddComponent<TutorialInterface>();
		BuildBoard(tutorial);

		Set(tutorialControl, "lineRainPrefab", LineRainPrefab());
		Fill(tutorialControl);
		TutorialPageButton(Get<TutorialPage>(tutorialControl, "tutorialPage"), tutorialControl);

		SetPopUpPrefabs(tutorialInterface);
		Fill(tutorialInterface);
		ScoreText(Get<UiScore>(tutorialInterface, "uiScore"));
		GetIn<Image>(tutorialInterface, "uiTimeLine", "image").rectTransform.sizeDelta = new Vector2(TIME_LINE_WIDTH, 20);
	}

	//--------------------------------------------------------------------------
	// Parts the board scenes share

	static void BuildGrid()
	{
		GameObject grid = new GameObject("Grid");
		grid.transform.position = new Vector3(-256, -231, 0);
		grid.AddComponent<Grid>();
	}

	/// <summary>
	/// ColorButtonManager and ChipManager with their prefabs: chips and colour buttons flip through
	/// their animator, whose Flip clip ends in OnCloseChip and Unflip clips in OnOpenChip.
	/// </summary>
	static void BuildBoard(GameObject owner)
	{
		ColorButton colorButton = new GameObject("ColorButton").AddComponent<ColorButton>();
		Set(colorButton, "animatorControllers", ChipControllers("ColorButton"));
		Fill(colorButton);
		Wire(colorButton.gameObject.AddComponent<Button>(), colorButton, "OnClick");
		ColorButtonManager colorButtonManager = owner.AddComponent<ColorButtonManager>();
		Set(colorButtonManager, "colorButtonPrefab", Engine.MakeAsset(colorButton));
		Fill(colorButtonManager);

		ChipObject chip = new GameObject("Chip").AddComponent<ChipObject>();
		Set(chip, "colorAnimatorControllers", ChipControllers("Chip"));
		GameObject bonus = Child(chip.gameObject, "bonusGameObject", false);
		Animator bonusAnimator = bonus.AddComponent<Animator>();
		bonusAnimator.runtimeAnimatorController = Controller("Bonus", Clip("BonusSkin", 0.5f), Clip("BonusBomb", 0.5f),
			Clip("Dust", 0.5f), Clip("FindKey", 0.5f), Clip("MineOver", 0.5f), Clip("Overflow", 0.5f));
		Set(chip, "bonusGameObject", bonus);
		Set(chip, "bonusAnimator", bonusAnimator);
		Fill(chip);
		Get<Mine>(chip, "mine").gameObject.SetActive(false);
		ChipManager chipManager = owner.AddComponent<ChipManager>();
		Set(chipManager, "chipPrefab", Engine.MakeAsset(chip));
		Fill(chipManager);
	}

	static RuntimeAnimatorController[] ChipControllers(string name)
	{
		RuntimeAnimatorController[] controllers = new RuntimeAnimatorController[Settings.COLOR_MAX];
		for (int i = 0; i < controllers.Length; i++)
		{
			controllers[i] = Controller(name + i, Clip("Flip", 0.3f, "OnCloseChip"), Clip("UnflipBoost0", 0.3f, "OnOpenChip"),
				Clip("UnflipBoost1", 0.3f, "OnOpenChip"), Clip("UnflipBoost2", 0.3f, "OnOpenChip"), Clip("UnflipBoostNone", 0.3f, "OnOpenChip"));
		}
		return controllers;
	}

	static GameObject LineRainPrefab()
	{
		GameObject lineRain = new GameObject("LineRain");
		lineRain.AddComponent<AnimationEventControl>();
		lineRain.AddComponent<Animator>().runtimeAnimatorController = DefaultController("LineRain", Clip("Show", 0.5f, "DestroyObject"));
		return Engine.MakeAsset(lineRain);
	}

	/// <summary>
	/// Pop-ups play their clip when spawned and go back to the pool at its end.
	/// </summary>
	static void SetPopUpPrefabs(Component owner)
	{
		UiPopUpText popUpText = Add<UiPopUpText>(null, "PopUpText");
		UiPopUpDigit popUpDigit = Add<UiPopUpDigit>(null, "PopUpDigit");
		foreach (Component popUp in new Component[] { popUpText, popUpDigit })
		{
			popUp.gameObject.AddComponent<AnimationEventControl>();
			popUp.gameObject.AddComponent<Animator>().runtimeAnimatorController = DefaultController("PopUp", Clip("Show", 1f, "DestroyObject"));
		}
		Set(owner, "popUpTextPrefab", Engine.MakeAsset(popUpText.gameObject));
		Set(owner, "popUpDigitPrefab", Engine.MakeAsset(popUpDigit.gameObject));
	}

	static void ScoreText(UiScore uiScore)
	{
		uiScore.gameObject.AddComponent<Text>();
	}

	static void TutorialPageButton(TutorialPage tutorialPage, Component control)
	{
		Wire(Get<RectTransform>(tutorialPage, "button").gameObject.AddComponent<Button>(), control, "OnClickButton");
		tutorialPage.gameObject.SetActive(false);
	}

	static T GetIn<T>(Component owner, string field, string innerField) where T : class
	{
		return SceneBuilder.Get<T>(SceneBuilder.Get<Component>(owner, field), innerField);
	}

	static Button ClickIn(Component owner, string field, string buttonName, string method)
	{
		GameObject holder = SceneBuilder.Get<GameObject>(owner, field);
		return SceneBuilder.Click(holder.transform, buttonName, owner, method);
	}
}
