/*
 * Each test points GAME_DATA_PATH at a new temp folder and reloads PlayerPrefs before building a
 * QuestManager and wiping it, so quest state starts empty. Dispose restores the old variable and
 * reloads again so later tests read their own prefs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Quest unlocking: the next quest opens only after stars, and a new pack of 18 only with 50 stars
/// for each pack before it.
/// </summary>
public class QuestManagerTests : IDisposable
{
	private readonly string path = Path.Combine(Path.GetTempPath(), "game-quests-" + Guid.NewGuid().ToString("N"));
	private readonly string previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	private readonly QuestManager manager;

	public QuestManagerTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		PlayerPrefs.Reload();
		manager = new QuestManager();
		manager.Wipe();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", previous);
		PlayerPrefs.Reload();
		Directory.Delete(path, true);
	}

	[Fact]
	public void NextQuestOpensOnlyAfterStars()
	{
		Assert.True(manager.GetQuest(0).IsOpen);
		Assert.False(manager.OpenNextQuest(0));
		Assert.False(manager.GetQuest(1).IsOpen);
		Assert.Equal(0, manager.GetLastQuest().Index);

		manager.GetQuest(0).Stars = 1;
		Assert.True(manager.OpenNextQuest(0));
		Assert.True(manager.GetQuest(1).IsOpen);
		Assert.Equal(1, manager.GetLastQuest().Index);
	}

	[Fact]
	public void PacksOpenWithFiftyStarsEach()
	{
		for (int i = 0; i < QuestManager.PACK_QUEST_COUNT; i++)
		{
			manager.GetQuest(i).IsOpen = true;
			manager.GetQuest(i).Stars = 2;
		}
		// PACK_QUEST_COUNT quests at 2 stars each give 36, so there are 18 quests per pack and the
		// total is short of 50. Quest 17 therefore cannot open the first quest of pack 1.
		Assert.Equal(36, manager.GetStars());
		Assert.False(manager.OpenNextQuest(17));
		Assert.False(manager.IsPackOpen(1));
		Assert.Equal(0, manager.CurrPackIndex());

		for (int i = 0; i < 14; i++)
		{
			manager.GetQuest(i).Stars = 3;
		}
		// Raising 14 quests from 2 to 3 stars adds 14, reaching exactly 50, which is enough. Quest
		// 35 is in pack 1 because packs hold 18 quests.
		Assert.Equal(50, manager.GetStars());
		Assert.True(manager.OpenNextQuest(17));
		Assert.True(manager.IsPackOpen(1));
		Assert.Equal(1, manager.CurrPackIndex());
		Assert.Equal(1, manager.GetPackIndex(35));
	}

	[Fact]
	public void LastQuestHasNoNext()
	{
		manager.GetQuest(53).Stars = 3;
		Assert.False(manager.OpenNextQuest(53));
	}
}
