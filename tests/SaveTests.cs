/*
 * Points GAME_DATA_PATH at a new temp folder, saves a full board of chips with a Player through
 * SaveManager, loads it back and compares, then deletes the save. The finally block restores the
 * variable and removes the folder even when an assert fails.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// The game in progress written to save.dat and read back: chips and the run's player.
/// </summary>
public class SaveTests
{
	[Fact]
	public void SaveAndLoadKeepChipsAndPlayer()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
		string previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		try
		{
			Player player = new Player() { Time = 87.5f, TimeLeft = 12.25f, Score = 1230, Steps = 7, Stage = 3, Stage17StepsOrLessInRowCount = 2, ColorType = E_ColorType.Color4 };
			Chip[] chips = new Chip[Grid.CELL_COUNT];
			for (int i = 0; i < chips.Length; i++)
			{
				// Colours cycle through the eight values and the first 10 chips are closed. One
				// line bonus and one mine with its timer follow, so the save must carry each of
				// these fields.
				chips[i] = new Chip() { pos = Pos2.Pars(i, 8), colorType = (E_ColorType)(i % 8), bonusType = E_BonusType.None, boostType = E_BoostType.None, isClose = i < 10 };
			}
			chips[20].bonusType = E_BonusType.LineVert;
			chips[30].isMine = true;
			chips[30].mineTimer = 6;

			Assert.False(SaveManager.Exists());
			SaveManager.Save(new SaveDescript() { chips = chips, player = player });
			Assert.True(SaveManager.Exists());
			SaveDescript loaded = SaveManager.Load();

			Assert.Equal(chips, loaded.chips);
			// Loaded values are cast before they are compared with plain float and int literals.
			Assert.Equal(87.5f, (float)loaded.player.Time);
			Assert.Equal(12.25f, (float)loaded.player.TimeLeft);
			Assert.Equal(1230, (int)loaded.player.Score);
			Assert.Equal(7, (int)loaded.player.Steps);
			Assert.Equal(3, (int)loaded.player.Stage);
			Assert.Equal(2, (int)loaded.player.Stage17StepsOrLessInRowCount);
			Assert.Equal(E_ColorType.Color4, loaded.player.ColorType);

			SaveManager.Delete();
			Assert.False(SaveManager.Exists());
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", previous);
			Directory.Delete(path, true);
		}
	}
}
