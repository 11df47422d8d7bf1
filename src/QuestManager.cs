/*
 * Keeps the player's progress for 54 quests split into 3 packs of 18, and builds each quest's
 * gameplay settings. A singleton created on first use owns an array of Quest progress objects.
 * Wipe resets that array to a fresh game. OpenNextQuest unlocks the following quest once the
 * current one has stars and, at a pack boundary, once the total star count reaches that pack's
 * threshold. UploadQuests posts the stars of open, unsynced quests to a server and flags them
 * synced only after a successful reply, while LoadQuest is separate from that state and returns a
 * freshly built Quest with limits, task, rules and a localized description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain class with no base type, so it is reached through Instance rather than attached to a
/// GameObject.
/// </summary>
public class QuestManager
{
	public const int PACK_COUNT = 3;
	/// <summary>
	/// Quests per pack. A quest's pack index is its index divided by this, so pack p starts at
	/// quest p * 18 (0, 18, 36).
	/// </summary>
	public const int PACK_QUEST_COUNT = 18;
	/// <summary>
	/// Star step per pack: opening the first quest of pack p needs at least p * 50 total stars, so
	/// pack 1 needs 50 and pack 2 needs 100. Case 30 of LoadQuest also uses it as a chip count, so
	/// changing it changes that quest too.
	/// </summary>
	public const int PACK_STARS_COUNT = 50;
	public static bool isShowStars = false;

	/// <summary>
	/// Progress objects, one per quest, indexed by quest index. They are created once in the
	/// constructor and reused, so Wipe, OpenNextQuest and the upload callback change them in place.
	/// </summary>
	private Quest[] quests;

	/// <summary>
	/// Backing field for Instance; stays null until the first access.
	/// </summary>
	private static QuestManager instance;
	/// <summary>
	/// The constructor sets no IsOpen flag itself; Wipe is the shown code that opens quest 0.
	/// </summary>
	public QuestManager ()
	{
		// 54 equals PACK_COUNT * PACK_QUEST_COUNT (3 * 18). IsPackOpen and OpenNextQuest index by
		// pack times 18, so this size and those constants have to stay in step.
		quests = new Quest[54];

		for (int i = 0; i < quests.Length; i++)
		{
			// Each Quest gets its array position as its index. UploadQuests uses Index as a key
			// and later indexes this array with it, so it relies on Index matching this position.
			quests[i] = new Quest (i);
		}
	}

    /// <summary>
    /// Kept in PlayerPrefs under curr_quest_index rather than in a field, so it survives restarts
    /// and reads 0 when nothing has been stored. Each set writes to PlayerPrefs; Wipe calls
    /// PlayerPrefs.Save after setting it.
    /// </summary>
    public int CurrQuestIndex
    {
        get { return PlayerPrefs.GetInt("curr_quest_index", 0); }
        set { PlayerPrefs.SetInt("curr_quest_index", value); }
    }

	/// <summary>
	/// Creates the manager on the first access and returns that same object afterwards, so all
	/// quest progress lives in one object.
	/// </summary>
	public static QuestManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestManager ();
			}

			return instance;
		}
	}

	/// <summary>
	/// Resets every quest to a fresh game (zero stars, closed, unsynced), then opens the first
	/// quest and resets the current quest index.
	/// </summary>
	public void Wipe ()
	{
		for (int i = 0; i < quests.Length; i++)
		{
			quests[i].Stars = 0;
			quests[i].IsOpen = false;
			quests [i].IsSync = false;
		}

		// Done after the loop so the loop cannot close it again. With quest 0 open, IsPackOpen(0)
		// reports the first pack as open and CurrPackIndex returns at least 0.
		quests [0].IsOpen = true;

        // Goes through the property, so 0 is written to PlayerPrefs.
        CurrQuestIndex = 0;

		// Writes pending PlayerPrefs changes to disk now instead of waiting for the application to
		// quit.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Always 54 for the fixed array built in the constructor.
	/// </summary>
	public int GetQuestCount ()
	{
		return quests.Length;
	}

	/// <summary>
	/// No bounds check: an index outside 0 to 53 makes the array access throw
	/// IndexOutOfRangeException.
	/// </summary>
	public Quest GetQuest (int index)
	{
		return quests [index];
	}

	/// <summary>
	/// Finds the highest reached quest by locating the first closed quest and stepping back one.
	/// This relies on quests opening in index order, as OpenNextQuest does. Example: quests 0 to 4
	/// open and 5 closed gives quests[4].
	/// </summary>
	public Quest GetLastQuest ()
	{
		for (int i = 0; i < quests.Length; i++)
		{
			if (!quests[i].IsOpen)
			{
				return quests[i-1];
			}
		}

		// No closed quest was found, so the whole campaign is open and quest 53 is returned.
		return quests[quests.Length-1];
	}

	/// <summary>
	/// Sums stars over all 54 quests. OpenNextQuest compares this total against a pack's threshold.
	/// </summary>
	public int GetStars ()
	{
		int result = 0;

		for (int i = 0; i < quests.Length; i++)
		{
			result += quests[i].Stars;
		}

		return result;
	}

	/// <summary>
	/// Integer division by 18: indices 0 to 17 give 0, 18 to 35 give 1, 36 to 53 give 2. There is
	/// no range check, so 54 would give 3.
	/// </summary>
	public int GetPackIndex (int levelIndex)
	{
		return levelIndex / QuestManager.PACK_QUEST_COUNT;
	}

	/// <summary>
	/// Returns the last open pack by scanning forward to the first closed one. Example: packs 0 and
	/// 1 open and pack 2 closed gives 1. If pack 0 itself is closed, the result is -1.
	/// </summary>
	public int CurrPackIndex ()
	{
		for (int i = 0; i < PACK_COUNT; i++)
		{
			if (!IsPackOpen (i))
				return i - 1;
		}
		
		// Every pack is open, so the last pack index is returned. This literal equals PACK_COUNT -
		// 1 and has to change if PACK_COUNT does.
		return 2;
	}

	/// <summary>
	/// A pack counts as open exactly when its first quest is open; pack 2, for example, checks
	/// quests[36].
	/// </summary>
	public bool IsPackOpen (int packIndex)
	{
		// Out-of-range packs report closed instead of indexing past the array, so callers may pass
		// any int.
		if (packIndex < 0 || packIndex >= PACK_COUNT)
			return false;

		if (quests [packIndex * PACK_QUEST_COUNT].IsOpen)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Tries to unlock the quest after currIndex and returns whether that next quest ends up open.
	/// It returns false when the current quest has no stars, when currIndex is the last quest, or
	/// when a pack's star threshold is not met. It returns true when the next quest was already
	/// open or has just been opened.
	/// </summary>
	public bool OpenNextQuest (int currIndex)
	{
		// A quest with zero stars counts as not completed, so nothing unlocks from it.
		if (quests [currIndex].Stars == 0)
			return false;

		int questIndex = currIndex + 1;

		// Quest 53 has no successor, so calling with 53 returns false.
		if (questIndex >= quests.Length)
			return false;

			// An already open next quest returns true before the star check, so replaying a quest
			// never re-tests the pack threshold.
			if (quests [questIndex].IsOpen)
				return true;


		// A next index divisible by 18 is the first quest of a new pack and is gated by total
		// stars. Every other quest opens as soon as the previous one has any stars.
		if (questIndex % QuestManager.PACK_QUEST_COUNT == 0)
		{
			// Example: completing quest 17 tries quest 18 (pack 1), which needs GetStars() >= 50;
			// quest 36 needs 100. The total counts stars from every quest, not only the previous
			// pack.
			if (GetStars () < GetPackIndex (questIndex) * QuestManager.PACK_STARS_COUNT)
				return false;
			else
				quests [questIndex].IsOpen = true;
		}
		else
		{
			// Only the IsOpen flag changes here; this method neither saves nor uploads it.
			quests [questIndex].IsOpen = true;
		}

		return true;
	}

	/// <summary>
	/// Sends the stars of every open, not yet synced quest as one JSON object keyed by quest index.
	/// Those quests are marked synced only after an HTTP 200 reply whose code is 0. A failed or
	/// rejected request leaves IsSync false, so the same quests are included again on the next
	/// call.
	/// </summary>
	public void UploadQuests ()
	{
		// Maps quest index to stars. The callback reads this same table to know which quests to
		// flag.
		Hashtable questsHashtable = new Hashtable();
		
		for (int i = 0; i < quests.Length; i++)
		{
			// Closed quests are never sent, and synced quests are skipped until something clears
			// IsSync again, as Wipe does.
			if (quests[i].IsOpen && !quests[i].IsSync)
			{
				// Hashtable.Add throws on a duplicate key, so this relies on each quest's Index
				// being distinct.
				questsHashtable.Add(quests[i].Index, quests[i].Stars);
			}
		}
		
		// Nothing new to report, so no request is made at all.
		if (questsHashtable.Count == 0)
		{
			return;
		}

		string questsString = JSON.JsonEncode(questsHashtable);
		Debug.Log (questsString);

		// The POST body carries two text fields: the session key from UserProfile and the encoded
		// quest table.
		WWWForm form = new WWWForm();
		
		form.AddField("session_key", UserProfile.Instance.SessionKey);
		form.AddField("quests", questsString);

        HTTP.Request request = new HTTP.Request("post", "https://api.example/api.php?cmd=users.addQuests", form);

		// Runs when the request completes. Because it captures questsHashtable, exactly the quests
		// that were sent get flagged, even if more quests open while the request is in flight.
		request.Send((req) => {
			
			// A missing response or any status other than 200 leaves every IsSync flag untouched.
			if (req.response == null || req.response.status != 200)
			{
				return;
			}
			
			// A null parsed body also ends the callback without changes.
			Hashtable response = req.response.Object;
			
			if (response == null) return;
			// The cast unboxes code as an int; only 0 is treated as success.
			if ((int)response["code"] != 0) return;
			
			// Keys are boxed quest indices, so Convert.ToInt32 turns each back into an array
			// position.
			foreach (DictionaryEntry element in questsHashtable)
			{
				quests[Convert.ToInt32(element.Key)].IsSync = true;
			}
		});
	}

	/// <summary>
	/// Builds a new Quest with the settings for the given index and does not touch the quests
	/// array; stars and open state live only in the manager's own objects. Each case sets reward
	/// type, step count, time limit, two star time marks, a task and a rule set keyed by
	/// E_QuestRule. In every case shown, TimeStar3 is greater than TimeStar2 and both are below
	/// Time.
	/// </summary>
	public Quest LoadQuest (int index)
	{
		Quest quest;
        // Rewards other than None fall on indices where index % 3 == 2 (2, 5, 8 and so on) and
        // cycle BoostStep, BoostTime, BoostColor, Energy. For example, 2 is BoostStep, 11 is
        // Energy and 53 is BoostTime.
        switch (index)
		{
		// The Description is picked once, when the quest is built, from the current
		// LocalizationManager language: Russian text for Russian and English for any other
		// language. A later language change therefore needs a new LoadQuest call.
		case 0:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 360f,
				TimeStar3 = 90f,
				TimeStar2 = 60f,
				Task = new CloseStagesTask(2),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Привет! В этом режиме тебе нужно выполнять задания, которые ты найдешь в этом окне. Закрой 2 поля за 360 секунд" : "Finish 2 stages in 360 seconds"
			};
			break;
		// Quests without extra rules get an empty dictionary rather than null, so code reading
		// Rules always receives a set, even an empty one.
		case 1:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 120f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(3),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 3 поля за 120 секунд" : "Finish 3 stages in 120 seconds"
			};
			break;
		case 2:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostStep,
				Steps = 21,
				Time = 120f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CollectScoreTask(3000),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 3000 очков за 120 секунд" : "Get 3000 points in 120 seconds"
			};
			break;
		// Cases 3, 30 and 39 use CloseChipsColorTask with E_ColorType.Color6 and counts 45, 50 and
		// 60, the same counts their descriptions state.
		case 3:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 130f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseChipsColorTask(45, E_ColorType.Color6),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 45 синих камней за 130 секунд" : "Flip 45 blue stones in 130 seconds"
			};
			break;
		// Rules use collection initializer syntax, which calls Dictionary.Add, so listing the same
		// E_QuestRule twice in one case throws when that quest is built.
		case 4:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 100f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseStagesTask(2),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 2 поля за 100 секунд, белый цвет можно использовать 1 раз за каждое поле" : "Finish 2 stages in 100 seconds, you can flip white stones only once at each stage"
			};
			break;
		case 5:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostTime,
				Steps = 21,
				Time = 110f,
				TimeStar3 = 35f,
				TimeStar2 = 15f,
				Task = new CloseStagesTask(3),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 3 поля за 110 секунд без бонусного времени" : "Finish 3 stages in 110 seconds.\nYou won’t get additional time for unused steps"
			};
			break;
		case 6:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 130f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 130 секунд" : "Finish 5 stages in 130 seconds"
			};
			break;
		case 7:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 130f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(2),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 2 поля за 130 секунд,\nиспользуй красные камни последними\nпри закрытии каждого поля" : "Finish 2 stages in 130 seconds, you must flip red stones as last ones at the end of each stage"
			};
			break;
		// CollectKeysTask takes an int array whose length matches the key count in each
		// description: three entries for the "Find 3 keys" quests and four in case 44.
		case 8:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostColor,
				Steps = 21,
				Time = 80f,
				TimeStar3 = 30f,
				TimeStar2 = 10f,
				Task = new CollectKeysTask(new int[]{0, 1, 2}),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 3 ключа за 80 секунд" : "Find 3 keys in 80 seconds"
			};
			break;
		case 9:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 130f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 130 секунд" : "Finish 5 stages in 130 seconds"
			};
			break;
		case 10:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 120f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CloseStagesTask(3),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLessSteps, new EndStageLessStepsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 3 поля за 120 секунд.\nНе допусти штрафных ходов" : "Finish 3 stages in 120 seconds.\nDon't let the penalty steps"
			};
			break;
		case 11:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.Energy,
				Steps = 21,
				Time = 140f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CollectScoreTask(5000),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 5000 очков за 140 секунд" : "Get 5000 points in 140 seconds"
			};
			break;
		// The two CloseChipsChainTask arguments line up with the description's numbers: here at
		// least 4 stones, 4 times in a row. Case 21 passes 5 and 3, and case 48 passes 5 and 4.
		case 12:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 90f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseChipsChainTask(4, 4),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой не менее 4 камней\n4 раза подряд за 90 секунд" : "Flip 4 stones or more\n4 times in a row in 90 seconds"
			};
			break;
		case 13:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 120f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(3),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 3 поля за 120 секунд, белый цвет можно использовать 1 раз за каждое поле" : "Finish 3 stages in 120 seconds, you can flip white stones only once at each stage"
			};
			break;
		case 14:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostStep,
				Steps = 21,
				Time = 160f,
				TimeStar3 = 30f,
				TimeStar2 = 15f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 160 секунд без бонусного времени" : "Finish 5 stages in 160 seconds,\nyou won’t get additional time for unused steps"
			};
			break;
		case 15:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 150f,
				TimeStar3 = 30f,
				TimeStar2 = 15f,
				Task = new CloseStagesTask(6),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 6 полей за 150 секунд" : "Finish 6 stages in 150 seconds"
			};
			break;
		case 16:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 90f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseStagesTask(2),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 2 поля за 90 секунд,\nиспользуй красные камни последними\nпри закрытии каждого поля" : "Finish 2 stages in 90 seconds, you must flip red stones as last ones at the end of each stage"
			};
			break;
		case 17:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostTime,
				Steps = 21,
				Time = 100f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CollectKeysTask(new int[]{0, 2, 4}),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 3 ключа за 100 секунд" : "Find 3 keys in 100 seconds"
			};
			break;
		case 18:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 110f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 110 секунд, некоторые камни будут поворачиваться обратно" : "Finish 4 stages in 110 seconds,\nsome stones will flip back"
			};
			break;
		case 19:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 140f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLessSteps, new EndStageLessStepsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 140 секунд.\nНе допусти штрафных ходов" : "Finish 5 stages in 140 seconds.\nDon't let the penalty steps"
			};
			break;
		case 20:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostColor,
				Steps = 21,
				Time = 160f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CollectScoreTask(6000),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 6000 очков за 160 секунд, некоторые камни будут поворачиваться обратно" : "Collect 6000 points in 160 seconds,\nsome stones will flip back"
			};
			break;
		case 21:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 100f,
				TimeStar3 = 70f,
				TimeStar2 = 35f,
				Task = new CloseChipsChainTask(5, 3),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой не менее 5 камней\n3 раза подряд за 100 секунд" : "Flip 5 stones or more\n3 times in a row in 100 seconds"
			};
			break;
		case 22:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 110f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 110 секунд, белый цвет можно использовать 1 раз за каждое поле" : "Finish 4 stages in 110 seconds, you can flip white stones only once at each stage"
			};
			break;
		case 23:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.Energy,
				Steps = 21,
				Time = 150f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()},
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 150 секунд без бонусного времени. Некоторые камни будут поворачиваться обратно" : "Finish 5 stages in 150 seconds, you\nwon’t get additional time for unused steps.\nSome stones will flip back"
			};
			break;
		// The description quotes 3 seconds per unused step, but this case passes no such value to
		// ReverseBonusTimeRule. Changing that penalty therefore means editing this text, and case
		// 42's, by hand.
		case 24:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 140f,
				TimeStar3 = 55f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(3),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseBonusTime, new ReverseBonusTimeRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 3 поля за 140 секунд,\nкаждый неиспользованный ход\nотнимает 3 секунды времени" : "Finish 3 stages in 140 seconds,\nyou'll get 3 penalty seconds\nfor every unused step"
			};
			break;
		case 25:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 140f,
				TimeStar3 = 70f,
				TimeStar2 = 35f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 140 секунд,\nиспользуй красные камни последними\nпри закрытии каждого поля" : "Finish 4 stages in 140 seconds,\nyou must flip red stones as last\nones at the end of each stage"
			};
			break;
		case 26:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostStep,
				Steps = 21,
				Time = 120f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CollectKeysTask(new int[]{0, 2, 4}),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 3 ключа за 120 секунд. Некоторые камни будут поворачиваться обратно" : "Find 3 keys in 120 seconds.\nSome stones will flip back"
			};
			break;
		case 27:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 19,
				Time = 170f,
				TimeStar3 = 90f,
				TimeStar2 = 45f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 170 секунд" : "Finish 5 stages in 170 seconds"
			};
			break;
		case 28:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 100f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLessSteps, new EndStageLessStepsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 100 секунд.\nНе допусти штрафных ходов" : "Finish 4 stages in 100 seconds.\nDon't let the penalty steps"
			};
			break;
		case 29:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostTime,
				Steps = 20,
				Time = 150f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CollectScoreTask(6000),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 6000 очков за 150 секунд" : "Get 6000 points in 150 seconds"
			};
			break;
		// The chip target reuses PACK_STARS_COUNT, 50, the number its description states. Changing
		// the pack star threshold would also change this quest's target and leave the text saying
		// 50.
		case 30:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 140f,
				TimeStar3 = 70f,
				TimeStar2 = 35f,
				Task = new CloseChipsColorTask(PACK_STARS_COUNT, E_ColorType.Color6),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 50 синих камней за 140 секунд,\nнекоторые камни будут\nповорачиваться обратно" : "Flip 50 blue stones in 140 seconds,\nsome stones will flip back"
			};
			break;
		case 31:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 140f,
				TimeStar3 = 80f,
				TimeStar2 = 40f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 140 секунд, белый цвет можно использовать 1 раз за каждое поле" : "Finish 4 stages in 140 seconds. You can flip white stones only once at each stage"
			};
			break;
		case 32:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostColor,
				Steps = 21,
				Time = 170f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(7),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 7 полей за 170 секунд без бонусного времени" : "Finish 7 stages in 170 seconds.\nYou won’t get additional time for unused steps"
			};
			break;
		case 33:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 19,
				Time = 150f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(6),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 6 полей за 150 секунд" : "Finish 6 stages in 150 seconds"
			};
			break;
		case 34:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 160f,
				TimeStar3 = 80f,
				TimeStar2 = 40f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)},
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 160 секунд, используй красные камни последними. Некоторые камни будут поворачиваться обратно" : "Finish 4 stages in 160 seconds you must flip red stones as last ones at the end of each stage. Some stones will flip back"
			};
			break;
		case 35:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.Energy,
				Steps = 20,
				Time = 160f,
				TimeStar3 = 80f,
				TimeStar2 = 40f,
				Task = new CollectKeysTask(new int[]{0, 2, 4}),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 3 ключа за 160 секунд, некоторые камни будут поворачиваться обратно" : "Find 3 keys in 160 seconds.\nSome stones will flip back"
			};
			break;
		case 36:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 19,
				Time = 180f,
				TimeStar3 = 120f,
				TimeStar2 = 80f,
				Task = new CloseStagesTask(6),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 6 полей за 180 секунд" : "Finish 6 stages in 180 seconds"
			};
			break;
		case 37:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 130f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 130 секунд, некоторые камни будут поворачиваться обратно.\nНе допусти штрафных ходов" : "Finish 5 stages in 130 seconds, some stones will flip back. Don't let the penalty steps"
			};
			break;
		case 38:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostStep,
				Steps = 20,
				Time = 170f,
				TimeStar3 = 90f,
				TimeStar2 = 45f,
				Task = new CollectScoreTask(7500),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 7500 очков за 170 секунд" : "Get 7500 points in 170 seconds"
			};
			break;
		case 39:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 160f,
				TimeStar3 = 90f,
				TimeStar2 = 45f,
				Task = new CloseChipsColorTask(60, E_ColorType.Color6),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 60 синих камней за 160 секунд,\nна каждом поле один камень-мина" : "Flip 60 blue stones in 160 seconds.\nThere is one minestone at the each stage"
			};
			break;
		case 40:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 110f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 110 секунд, белый цвет можно использовать 1 раз за каждое поле" : "Finish 4 stages in 110 seconds, you can flip white stones only once at each stage"
			};
			break;
		case 41:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostTime,
				Steps = 20,
				Time = 120f,
				TimeStar3 = 25f,
				TimeStar2 = 10f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()},
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 120 секунд без бонусного времени, на каждом поле один камень-мина" : "Finish 5 stages in 120 seconds.\nYou won’t get additional time for unused steps.\nThere is one minestone at the each stage"
			};
			break;
		case 42:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 130f,
				TimeStar3 = 30f,
				TimeStar2 = 15f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseBonusTime, new ReverseBonusTimeRule()},
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 130 секунд , каждый неиспользованный ход отнимает 3 секунды времени, на каждом поле один камень-мина" : "Finish 5 stages in 130 seconds, you'll\nget 3 penalty seconds for every unused step.\nThere is one minestone at the each stage"
			};
			break;
		case 43:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 150f,
				TimeStar3 = 90f,
				TimeStar2 = 40f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)},
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 150 секунд, используй красные камни последними. Некоторые камни будут поворачиваться обратно" : "Finish 4 stages in 150 seconds you must flip red stones as last ones at the end of each stage. Some stones will flip back"
			};
			break;
		case 44:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostColor,
				Steps = 20,
				Time = 170f,
				TimeStar3 = 90f,
				TimeStar2 = 45f,
				Task = new CollectKeysTask(new int[]{0, 2, 4, 6}),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 4 ключа за 170 секунд, некоторые камни будут поворачиваться обратно" : "Find 4 keys in 170 seconds.\nSome stones will flip back"
			};
			break;
		case 45:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 170f,
				TimeStar3 = 100f,
				TimeStar2 = 40f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 170 секунд, некоторые камни будут поворачиваться обратно" : "Finish 5 stages in 170 seconds.\nSome stones will flip back"
			};
			break;
		case 46:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 120f,
				TimeStar3 = 60f,
				TimeStar2 = 30f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLessSteps, new EndStageLessStepsRule()},
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 120 секунд,\nна каждом поле один камень-мина.\nНе допусти штрафных ходов" : "Finish 5 stages in 120 seconds,\nthere is one minestone at the each stage.\nDon't let the penalty steps"
			};
			break;
		case 47:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.Energy,
				Steps = 20,
				Time = 150f,
				TimeStar3 = 70f,
				TimeStar2 = 35f,
				Task = new CollectScoreTask(7500),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.ReverseChips, new ReverseChipsRule()},
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Набери 7500 очков за 150 секунд, на каждом поле один камень-мина. Некоторые камни будут поворачиваться обратно" : "Get 7500 points in 150 seconds,\nthere is one minestone at the each stage.\nSome stones will flip back"
			};
			break;
		case 48:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 140f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseChipsChainTask(5, 4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой не менее 5 камней 4 раза подряд\nза 140 секунд, на каждом поле один камень-мина" : "Flip 5 stones or more\n4 times in a row in 140 seconds.\nThere is one minestone at the each stage"
			};
			break;
		case 49:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 140f,
				TimeStar3 = 70f,
				TimeStar2 = 35f,
				Task = new CloseStagesTask(4),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.PressOneColorPerStage, new PressOneColorPerStageRule(E_ColorType.Color2)},
					{E_QuestRule.ReverseChips, new ReverseChipsRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 4 поля за 140 секунд,\nбелый цвет можно использовать 1 раз\nза каждое поле. Некоторые камни\nбудут поворачиваться обратно" : "Finish 4 stages in 140 seconds, you can flip white stones only once at each stage.\nSome stones will flip back"
			};
			break;
		// Case 50 stacks three rules in one dictionary, the most of any case; each key still
		// appears once.
		case 50:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostStep,
				Steps = 20,
				Time = 150f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.WithoutBonusTime, new WithoutBonusTimeRule()},
					{E_QuestRule.ReverseChips, new ReverseChipsRule()},
					{E_QuestRule.AddChipMine, new AddChipMineRule()}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 150 секунд без бонусного времени. На каждом поле один камень-мина, некоторые камни будут поворачиваться обратно" : "Finish 5 stages in 150 seconds, you\nwon’t get additional time for unused steps.\nThere is one minestone at the each stage,\nsome stones will flip back"
			};
			break;
		case 51:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 19,
				Time = 190f,
				TimeStar3 = 100f,
				TimeStar2 = 50f,
				Task = new CloseStagesTask(7),
				Rules = new Dictionary<E_QuestRule, QuestRule> {},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 7 полей за 190 секунд" : "Finish 7 stages in 190 seconds"
			};
			break;
		case 52:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 20,
				Time = 110f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CloseStagesTask(5),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.EndStageLastColor, new EndStageLastColorRule(E_ColorType.Color0)}
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Закрой 5 полей за 110 секунд,\nиспользуй красные камни последними\nпри закрытии каждого поля" : "Finish 5 stages in 110 seconds, you must flip red stones as last ones at the end of each stage"
			};
			break;
		// Index 53 is the last regular quest, matching the 54 slots built in the constructor.
		case 53:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.BoostTime,
				Steps = 19,
				Time = 110f,
				TimeStar3 = 40f,
				TimeStar2 = 20f,
				Task = new CollectKeysTask(new int[]{0, 2, 4}),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.AddChipMine, new AddChipMineRule()},
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Найди 3 ключа за 110 секунд,\nна каждом поле один камень-мина" : "Find 3 keys in 110 seconds, there is one minestone at the each stage"
			};
			break;
		// Any index outside 0 to 53, including negative ones, gets a test quest: 220 seconds, two
		// stages and a mine rule. The Quest still carries the requested index.
		default:
			quest = new Quest(index)
			{
				RewardType = E_RewardType.None,
				Steps = 21,
				Time = 220f,
				TimeStar3 = 50f,
				TimeStar2 = 25f,
				Task = new CloseStagesTask(2),
				Rules = new Dictionary<E_QuestRule, QuestRule>
				{
					{E_QuestRule.AddChipMine, new AddChipMineRule()},
				},
				Description = LocalizationManager.Instance.Language == SystemLanguage.Russian ? "Тест квест" : "Test quest"
			};
			break;
		}

		// Every branch assigns quest before its break, so it is definitely assigned here and never
		// null.
		return quest;
	}
}
