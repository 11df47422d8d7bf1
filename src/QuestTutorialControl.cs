/*
 * Runs scripted, page-by-page tutorial overlays for a fixed set of quest levels, and supplies
 * preset board data for two of them. Restart sets the quest and resets the page counter, fills the
 * Chip properties through LoadParams, and runs ShowPage for page 0. Every later page comes from
 * another ShowPage run, started either by OnClickButton or by OnStartStage, which handles one
 * firing of questControl.startStageEvent and then unsubscribes. ShowPage picks what to show from
 * questIndex and pageIndex, may pause, resume or drive questControl, and then increments
 * pageIndex, so the counter and the event subscription are the state shared between calls. Once a
 * quest's pages run out, its final branch clears questControl.IsTutorial, resumes play and hides
 * the overlay.
 */
using UnityEngine;
using System.Collections;

public class QuestTutorialControl : MonoBehaviour
{
	/// <summary>
	/// Preset stone colors written only by LoadParams: a 64-entry array for quest 0 and null for
	/// every other quest, so any reader has to handle null.
	/// </summary>
	public E_ColorType[] ChipColors { get; private set; }
	/// <summary>
	/// Bonus kind paired with ChipBonusIndex; LoadParams sets Firework for quest 0 and None for
	/// every other quest.
	/// </summary>
	public E_BonusType ChipBonusType { get; private set; }
	/// <summary>
	/// Array position of the preset bonus: 27 for quest 0, and -1 whenever ChipBonusType is None.
	/// </summary>
	public int ChipBonusIndex { get; private set; }
	/// <summary>
	/// Array position of the mine stone: 27 for quest 39 and -1 for every other quest, quest 0
	/// included.
	/// </summary>
	public int ChipMineIndex { get; private set; }

	/// <summary>
	/// Overlay that draws the pointer, button, glow and text described by a TutorialItem; each page
	/// either calls Show on it with a new item or calls Hide.
	/// </summary>
	[SerializeField] TutorialPage tutorialPage;
	/// <summary>
	/// Used only on quest 0's opening pages, to switch to booster selection, press its first
	/// booster and select the step boost.
	/// </summary>
	[SerializeField] QuestInterface questInterface;
	/// <summary>
	/// Gameplay controller that the script pauses, resumes, drives with scripted color presses and
	/// listens to through startStageEvent; its IsTutorial flag is set and cleared here.
	/// </summary>
	[SerializeField] QuestControl questControl;

	/// <summary>
	/// Quest whose script ShowPage and LoadParams follow; written only by Restart. Methods with a
	/// parameter of the same name use the parameter, not this field.
	/// </summary>
	int questIndex = 0;
	/// <summary>
	/// Next page to show for the current quest; Restart sets it to 0 and each ShowPage run adds one
	/// after its page, so it only grows between restarts.
	/// </summary>
	int pageIndex = 0;

	/// <summary>
	/// Reports whether a quest has a scripted tutorial; it reads its parameter, not the questIndex
	/// field, so it can be asked about any quest before Restart.
	/// </summary>
	public bool IsTutorial(int questIndex)
	{
		switch (questIndex)
		{
			// These twelve indices are exactly the ones ShowPage has cases for, so the two lists
			// have to change together.
			case 0:
			case 2:
			case 3:
			case 4:
			case 5:
			case 7:
			case 8:
			case 10:
			case 12:
			case 18:
			case 24:
			case 39:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Starts a quest's tutorial from its first page. For example, Restart(3) sets questIndex to 3
	/// and pageIndex to 0, resets the Chip properties to their defaults, and page 0 of quest 3
	/// hides the overlay and subscribes to the stage start.
	/// </summary>
	public void Restart(int questIndex)
	{
		this.questIndex = questIndex;
		pageIndex = 0;
		// Removing a handler that is not subscribed leaves the event unchanged, so this is
		// harmless on a first run. It drops a subscription left by an earlier run; with two
		// subscriptions, one stage start would call OnStartStage twice and advance two pages at
		// once.
		questControl.startStageEvent -= OnStartStage;
		// Runs before the first page, so the Chip properties match the new quest by the time
		// Restart returns.
		LoadParams();
		// StartCoroutine runs the iterator up to its first yield at once, and only page 15 of
		// quest 0 yields a wait. So for every page 0 the whole run, the increment included, is
		// done before Restart returns, and pageIndex is then 1.
		StartCoroutine(ShowPage());
	}

	/// <summary>
	/// Shows one page and then advances the counter. Each run handles exactly one pageIndex value:
	/// a quest's page 0 hides the overlay and waits for the stage start, the pages after it show
	/// hints, and the last else branch ends the tutorial. Since pageIndex keeps growing, any call
	/// after the end lands in that else branch again.
	/// </summary>
	IEnumerator ShowPage()
	{
		switch (questIndex)
		{
			// Quest 0 has the longest script. Pages 0 to 5 walk through booster selection before
			// play, pages 6 to 18 run during the first stage, pages 19 to 22 follow the next stage
			// start, and any later call ends the tutorial.
			case 0:
				// Шоу-рум
				if (pageIndex == 0)
				{
					// Page 0 shows only a pointer and a 140 by 140 button with no text, so the
					// next page comes from the next ShowPage call and there is no hint to read.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(13, -234, 0),
						isShowButton = true, buttonPosition = new Vector3(0, -158, 0), buttonSize = new Vector2(140, 140),
						isShowGlow = false,
						isShowText = false
					});
				}
				// Выбор бустера
				else if (pageIndex == 1)
				{
					// The view is switched to booster selection before the hint is shown, so the
					// hint points at a page that is already on screen.
					questInterface.QuestPage = E_QuestPage.BoostSelect;
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-111, -41, 0),
						isShowButton = true, buttonPosition = new Vector3(-123, 101, 0), buttonSize = new Vector2(120, 120),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -158, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Нажми, чтобы выбрать бустер" : "Tap to choose this booster"
					});
				}
				// Бустер выбран
				else if (pageIndex == 2)
				{
					// The script presses the first booster itself (index 0), so the hint that
					// follows describes a selection that has already been made.
					questInterface.GetBoostSelectPage().OnClickBoostButton(0);
					// A 768 by 1024 button at the origin makes the whole screen the advance
					// target, unlike the 80 to 140 unit buttons that sit over a single control.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-111, -41, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -158, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Бустеры даются за прохождение\nуровней и в виде ежедневных призов" : "Boosters are given for finished\nlevels in the form of daily rewards"
					});
				}
				// Магазин
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(13, -273, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -369, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Если бустеры закончились, их всегда можно приобрести в магазине" : "If boosters finish, you can always purchase them at the store"
					});
				}
				// Кнопка играть
				else if (pageIndex == 4)
				{
					// Page 4 goes back to a 120 by 120 button; the next run reaches page 5, which
					// starts play with the boost.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(146, -273, 0),
						isShowButton = true, buttonPosition = new Vector3(132, -155, 0), buttonSize = new Vector2(120, 120),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -369, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Нажми здесь, чтобы\nиграть с выбранным бустером" : "Tap here to play with this booster"
					});
				}
				// Играем
				else if (pageIndex == 5)
				{
					// Adds one step boost before OnSelectBoost(BoostStep) selects it, so the
					// scripted selection has a boost to use.
					Player.BoostStepCount++;
					questInterface.OnSelectBoost(E_BoostType.BoostStep);
					// From here the next page comes from the stage start, not from a tap. The
					// overlay is hidden next, so no tutorial button is shown, and OnStartStage
					// shows page 6 when startStageEvent fires.
					questControl.startStageEvent += OnStartStage;
					tutorialPage.Hide();
				}

				// Игра
				// Позиция старта
				else if (pageIndex == 6)
				{
					// Page 6 is the first page reached through OnStartStage rather than a tap;
					// pages 7 to 17 advance by taps again.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-208, 194, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = true, glowPosition = new Vector3(-226, 291, 0),
						isShowText = true, textPosition = new Vector3(0, 123, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Игра начинается с этого угла" : "You start here"
					});
				}
				// Кнопка цвета
				else if (pageIndex == 7)
				{
					// Unlike the full-screen pages, the button here is only 80 by 80 and sits
					// where the glow is drawn.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-178, -337, 0),
						isShowButton = true, buttonPosition = new Vector3(-191, -277, 0), buttonSize = new Vector2(80, 80),
						isShowGlow = true, glowPosition = new Vector3(-190, -276, 0),
						isShowText = true, textPosition = new Vector3(0, -412, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Нажми здесь, чтобы перевернуть\nсоседние камни этого цвета" : "Click here to flip the\nadjacent stones of this color"
					});
				}
				else if (pageIndex == 8)
				{
					// Each scripted move follows the order Resume, press, Pause. Play runs only
					// for the scripted color press and is paused again at once, so the board stays
					// still while the next hint is read.
					questControl.Resume();
					questControl.OnClickColorButton(E_ColorType.Color3);
					questControl.Pause();

					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(206, -339, 0),
						isShowButton = true, buttonPosition = new Vector3(193, -278, 0), buttonSize = new Vector2(80, 80),
						isShowGlow = true, glowPosition = new Vector3(193, -279, 0),
						isShowText = true, textPosition = new Vector3(0, -412, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Продумывай каждый ход заранее\nчтобы перевернуть больше камней" : "Great! Try thinking over\nyour steps to flip more stones"
					});
				}
				else if (pageIndex == 9)
				{
					// Second scripted move, in the same Resume, press, Pause order with a
					// different color.
					questControl.Resume();
					questControl.OnClickColorButton(E_ColorType.Color2);
					questControl.Pause();

					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(196, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это лимит по ходам без штрафа\nдля одного поля. Сейчас у тебя 23 хода" : "This is the step without penalty limit\nfor one stage. You now have 23 steps"
					});
				}
				// Пенальти
				else if (pageIndex == 10)
				{
					// Pages 10 to 13 only explain screen elements. Each is a full-screen tap with
					// a pointer and text, and none of them touches questControl.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(134, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "За каждый неиспользованный ход,\nдается 3 бонусные секунды" : "For every unused step\nyou are getting 3 more seconds"
					});
				}
				// Таймер
				else if (pageIndex == 11)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(12, 281, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 184, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это шкала времени, когда она\nзакончится, ты проиграешь" : "This is the time scale.\nWhen it runs out, you will lose"
					});
				}
				// Результат
				else if (pageIndex == 12)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-115, 281, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 184, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Эти деления показывают на сколько\nзвезд ты проходишь уровень" : "These index lines show how many\nstars you get by passing the level"
					});
				}
				// Бонусы
				else if (pageIndex == 13)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-18, 33, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = true, glowPosition = new Vector3(-32, 96, 0),
						isShowText = true, textPosition = new Vector3(0, -59, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Также на поле появляются\nбонусы в случайном порядке" : "There are also bonuses\nappearing randomly on the board"
					});
				}
				// Волшебная палочка ход
				else if (pageIndex == 14)
				{
					// Page 14 again narrows the button to 80 by 80 over one control, just before
					// the scripted press on page 15.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-51, -337, 0),
						isShowButton = true, buttonPosition = new Vector3(-63, -276, 0), buttonSize = new Vector2(80, 80),
						isShowGlow = true, glowPosition = new Vector3(-63, -276, 0),
						isShowText = true, textPosition = new Vector3(0, -412, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Переверни камень,\nчтобы активировать бонус" : "Flip the bonus stone to activate it"
					});
				}
				// Волшебная палочка выбор цвета
				else if (pageIndex == 15)
				{
					// Third scripted move. Unlike the first two, the page that follows it waits
					// before showing its hint.
					questControl.Resume();
					questControl.OnClickColorButton(E_ColorType.Color0);
					questControl.Pause();

					// This wait lets the demo move and the bonus it triggers play out before the
					// next hint covers the board. Play is already paused again at this point, and
					// the page is hidden so that its button cannot start this page again.
					tutorialPage.Hide();
					yield return new WaitForSeconds(1.4f);

					// After the wait, the full-screen layout of page 13 returns with the glow at
					// (-32, 96); page 16 reuses it unchanged.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-18, 33, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = true, glowPosition = new Vector3(-32, 96, 0),
						isShowText = true, textPosition = new Vector3(0, -59, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Отлично! Это был\nбонус “Волшебная палочка”" : "Great! That was\na “Magic Stick” bonus"
					});
				}
				// 3 бонусa
				else if (pageIndex == 16)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-18, 33, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = true, glowPosition = new Vector3(-32, 96, 0),
						isShowText = true, textPosition = new Vector3(0, -59, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Всего в игре 3 вида бонусов. “Линия”,\n“Бомба” и “Волшебная палочка”" : "There are 3 types of bonuses.\n“Line”, “Bomb” and “Magic Stick”"
					});
				}
				else if (pageIndex == 17)
				{
					// Page 17 has no pointer, only centered text, and the next tap hands play back
					// to the player.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Переверни оставшиеся камни\nи закрой поле" : "Flip another stones\nand finish this stage"
					});
				}
				else if (pageIndex == 18)
				{
					// Subscribes before resuming, then clears IsTutorial and resumes, so the
					// player finishes the first stage alone. Page 19 appears when the next stage
					// starts.
					questControl.startStageEvent += OnStartStage;
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}

				// Финал
				// Первое поле
				else if (pageIndex == 19)
				{
					// IsTutorial is set again and play is paused before the hint. This undoes page
					// 18, so the remaining pages cover a still board.
					questControl.IsTutorial = true;
					questControl.Pause();
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Гениально! Ты закрыл одно поле" : "Super! You finished one stage"
					});
				}
				// Задание
				else if (pageIndex == 20)
				{
					// Pages 20 to 22 are full-screen taps; the tap after page 22 ends the
					// tutorial.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Это счетчик по заданию уровня" : "This is the counter for the task\non this level"
					});
				}
				// 2 поля
				else if (pageIndex == 21)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом задании нужно\nзакрыть 2 поля подряд" : "You need to finish 2 stages\nin a row in this task"
					});
				}
				// Закончили
				else if (pageIndex == 22)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Теперь ты готов к игре!\nЗакрой второе поле и заверши уровень" : "Now you're ready! Finish second\nstage and complete this level"
					});
				}
				else
				{
					// After page 22 the tutorial ends. IsTutorial is cleared before Resume, and
					// the overlay is hidden so no tutorial button is left to start another run.
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 2 and every quest after it share one shape: page 0 hides the overlay and waits
			// for the stage start, pages 1 onward are full-screen taps, and the else branch ends
			// the tutorial. None of them calls Pause, so the final Resume is their only change to
			// play.
			case 2:
				if (pageIndex == 0)
				{
					// Hiding first leaves no button on screen, so page 1 can only come from
					// OnStartStage.
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					// Page 1 is the first page shown after the stage starts. Quest 2 then has
					// pages 2 to 4, and its end branch runs on the sixth ShowPage run, counting
					// the one Restart starts.
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 3000 очков и заверши уровень" : "Collect 3000 points\nand complete this level"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Счетчик показывает количество\nнабранных очков" : "This is the counter of points"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "За каждое закрытое поле в лимит\nходов, ты получишь 320 бонусных очков" : "You will receive 320 bonus points for each finished stage in steps limit"
					});
				}
				else if (pageIndex == 4)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Бонусное время поможет пройти\nзадание на 3 звезды, удачи!" : "Bonus time will help you finish\nthe task for 3 stars. Good luck!"
					});
				}
				else
				{
					// Any run after page 4 ends quest 2's tutorial the same way quest 0's ends,
					// clearing IsTutorial before Resume.
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 3 has the same shape with two hint pages, so its end branch runs on the fourth
			// ShowPage run, counting Restart's.
			case 3:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Чтобы закончить этот уровень\nтебе нужно закрыть 45 синих камней" : "You need to flip 45 blue stones to complete this level"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Счетчик показывает количество\nзакрытых синих камней" : "The counter shows the number\nof flipped blue stones"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 4 has four hint pages, none of them with a pointer.
			case 4:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Иногда определенный цвет можно использовать только 1 раз за поле" : "Sometimes a color can be used\nonly once in the stage"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Если использовать белые камни больше, чем 1 раз за поле, ты проиграешь" : "If you use white stones more\nthanonce in the stage, you will lose"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Старайся оставлять их последними,\nчтобы закрыть все одним разом" : "Try to leave them till the end\nto flip them all at once"
					});
				}
				else if (pageIndex == 4)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Бонусы не влияют на это задание,\nпоэтому не бойся их использовать" : "Bonuses do not affect this task, so do not be afraid to use them"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 5 has the shortest script, with two hint pages after the stage start.
			case 5:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Иногда время за неиспользованные\nходы не прибавляется" : "In some levels the bonus time\nfor unused steps is not added"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В таких уровнях дается\nбольше стартового времени" : "These levels give you more start time"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 7 has four hint pages; only page 3 has a pointer.
			case 7:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Переворачивай камни так,\nчтобы последним остался красный цвет" : "Flip the stones so that\nthe last one remains red"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Можно использовать красный цвет несколько раз за поле" : "You can use red color several\ntimes in the stage"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Счетчик показывает количество\nзакрытых красным цветом полей" : "The counter shows the number of finished with red color stages"
					});
				}
				else if (pageIndex == 4)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Если ты закроешь поле любым другим цветом, ты проиграешь" : "If you finish the stage with\nany other color, you will lose"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 8 has three hint pages. Page 2 uses the pointer position (-138, 306), which
			// quests 0, 2, 3, 7 and 12 also use.
			case 8:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом задании тебе нужно найти\nключи, они спрятаны под камнями" : "In this task you need to find the keys. They are hidden under the stones"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Счетчик показывает количество\nнайденных ключей" : "The counter shows the number\nof keys found"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Просто закрывай камни и ты сможешь\nих найти, это просто!" : "Just flip the stones and you\nwill find them. It's easy!"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 10 has three hint pages. Page 2 points at (196, 306), the same position as
			// quest 0's page 9.
			case 10:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом задании нельзя делать\nштрафные ходы" : "You can’t make penalty\nsteps in this task"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(196, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Внимательно следи за счетчиком,\nчтобы не проиграть" : "Monitor the counter\nso as not to lose"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Уровень будет пройден, когда ты\nзакроешь три поля" : "The level is passed when\nyou finished three stages"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 12 has three hint pages; only page 2 has a pointer.
			case 12:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой одновременно 4 или\nболее камней 4 раза подряд" : "Flip 4 or more stones simultaneously\n4 times in a row"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-138, 306, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 223, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Счетчик показывает одновременные закрывания 4 или более камней" : "The counter shows the simultaneous flipping of 4 or more stones"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Просчитай свои ходы заранее и\nпройди уровень, удачи!" : "Calculate your steps in advance and pass the level. Good luck!"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 18 has three hint pages, none of them with a pointer.
			case 18:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Теперь ты готов к новым испытаниям!" : "Now you are ready\nfor new challenges!"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом задании, некоторые камни\nмогут переворачиваться обратно" : "In this task some stones\ncan flip back"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Обдумывай, это поможет справиться\nс заданием на три звезды!" : "Try to save the steps. It will help\nyou to complete level for 3 stars!"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 24 has three hint pages, none of them with a pointer.
			case 24:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Каждый неиспользованный\nход будет отнимать время" : "Each unused step will take up time"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Штрафные ходы также отнимают время" : "Penalty steps also take up time"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Старайся закрывать поля за 21 ход,\nчтобы избежать штрафного времени" : "Try to finish the stages by 21 steps\nto avoid the penalty time"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
			// Quest 39 is the only quest besides 0 that gets preset data from LoadParams. Its
			// pages 2 and 3 point at (-21, 19), with the text placed below.
			case 39:
				if (pageIndex == 0)
				{
					tutorialPage.Hide();
					questControl.startStageEvent += OnStartStage;
				}
				else if (pageIndex == 1)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = false,
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, 60, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "В этом задании необходимо\nпервым делом убрать камень-мину" : "Flip minestone first at this level"
					});
				}
				else if (pageIndex == 2)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-21, 19, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -75, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Он выглядит вот так" : "It looks like this"
					});
				}
				else if (pageIndex == 3)
				{
					tutorialPage.Show(new TutorialItem()
					{
						isShowPointer = true, pointerPosition = new Vector3(-21, 19, 0),
						isShowButton = true, buttonPosition = new Vector3(0, 0, 0), buttonSize = new Vector2(768, 1024),
						isShowGlow = false,
						isShowText = true, textPosition = new Vector3(0, -75, 0),
						text = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Доберись до камня-мины и закрой его, прежде чем он взорвется" : "Flip minestone before it explodes"
					});
				}
				else
				{
					questControl.IsTutorial = false;
					questControl.Resume();
					tutorialPage.Hide();
				}
				break;
		}

		// pageIndex advances only after the chosen page has run, including after the 1.4 second
		// wait on page 15, during which no tutorial button is shown. A quest index with no case
		// here still advances the counter without showing anything.
		pageIndex++;
		// Only the wait on page 15 makes this method suspend. This line ends the run, which for
		// every other page happens within the same StartCoroutine call.
		yield break;
	}

	/// <summary>
	/// Sets all four Chip properties from questIndex on every call, so the defaults in the last
	/// case clear anything left over from a previous quest.
	/// </summary>
	void LoadParams()
	{
		switch (questIndex)
		{
			case 0:
				// 64 entries, written as eight source lines of eight. Entry 27, the fourth value
				// on the fourth line, is Color0, the same color page 15 presses just before its
				// bonus message.
				ChipColors = new E_ColorType[] {
				E_ColorType.Color3, E_ColorType.Color3,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color7,E_ColorType.Color0,E_ColorType.Color5,
				E_ColorType.Color3,E_ColorType.Color3,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color5,E_ColorType.Color2,
				E_ColorType.Color2,E_ColorType.Color2,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color6,E_ColorType.Color7,
				E_ColorType.Color1,E_ColorType.Color5,E_ColorType.Color2,E_ColorType.Color0,E_ColorType.Color5,E_ColorType.Color1,E_ColorType.Color6,E_ColorType.Color1,
				E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color5,E_ColorType.Color5,E_ColorType.Color6,E_ColorType.Color5,E_ColorType.Color0,E_ColorType.Color5,
				E_ColorType.Color0,E_ColorType.Color5,E_ColorType.Color7,E_ColorType.Color2,E_ColorType.Color0,E_ColorType.Color6,E_ColorType.Color4,E_ColorType.Color2,
				E_ColorType.Color2,E_ColorType.Color4,E_ColorType.Color1,E_ColorType.Color0,E_ColorType.Color2,E_ColorType.Color5,E_ColorType.Color4,E_ColorType.Color5,
				E_ColorType.Color6,E_ColorType.Color5,E_ColorType.Color1,E_ColorType.Color5,E_ColorType.Color4,E_ColorType.Color4,E_ColorType.Color5,E_ColorType.Color0 };
				// Quest 0 places one Firework bonus at index 27 and no mine.
				ChipBonusType = E_BonusType.Firework;
				ChipBonusIndex = 27;
				ChipMineIndex = -1;
				break;
			case 39:
				// Quest 39 has no preset colors and no bonus, only the mine at index 27.
				ChipColors = null;
				ChipBonusType = E_BonusType.None;
				ChipBonusIndex = -1;
				ChipMineIndex = 27;
				break;
			default:
				// Every other quest gets no preset data, including tutorial quests other than 0
				// and 39.
				ChipColors = null;
				ChipBonusType = E_BonusType.None;
				ChipBonusIndex = -1;
				ChipMineIndex = -1;
				break;
		}
	}

	/// <summary>
	/// Ends the tutorial at once from any page. It unsubscribes first so a pending stage start
	/// cannot reopen a page, clears IsTutorial, and calls SkipTutorial where the normal end calls
	/// Resume. It does not change pageIndex.
	/// </summary>
	void Skip()
	{
		questControl.startStageEvent -= OnStartStage;
		questControl.IsTutorial = false;
		questControl.SkipTutorial();
		tutorialPage.Hide();
	}

	/// <summary>
	/// Handles one firing of startStageEvent. The handler is removed before ShowPage runs because
	/// that run finishes inside StartCoroutine; removing it afterwards would also undo any
	/// subscription made during that run.
	/// </summary>
	public void OnStartStage()
	{
		questControl.startStageEvent -= OnStartStage;
		StartCoroutine(ShowPage());
	}

	/// <summary>
	/// Advances one page on a tap. The click sound plays first, and nothing here checks the page,
	/// so a tap after the end runs the end branch again.
	/// </summary>
	public void OnClickButton()
	{
		AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
		StartCoroutine(ShowPage());
	}
}
