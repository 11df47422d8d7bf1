/*
 * Runs one colour-flood game session: the player owns cells starting from the corner cell, and
 * each colour choice captures the neighbouring cells of that colour, scoring points and possibly
 * firing a bonus. Start lays the chips onto the grid and then either restores a save or restarts.
 * Each stage deals random colours and one bonus chip, and it ends when every chip is owned. The
 * session then runs a chain of timed coroutines for rewards before the next stage. Update drains
 * the shared time budget while gameState is Play, and that state is also what gates input and
 * Process. Pausing saves the board and player, while restarting, loading or ending the game
 * deletes the save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameControl : MonoBehaviour
{
    [SerializeField]
    private GameObject lineRainPrefab;

    private GameInterface gameInterface;
    private Grid grid;
    private ColorButtonManager colorButtonManager;
    private ChipManager chipManager;

    public Player currPlayer;

    /// <summary>
    /// Positions the player owns. Each step adds the newly captured cells, and a stage ends when
    /// its count equals the number of chips.
    /// </summary>
    private List<Pos2> userChipPos = new List<Pos2>();
    /// <summary>
    /// Positions captured during the current step, from colour matching plus any bonus. They are
    /// cleared at the start of Process.
    /// </summary>
    private List<Pos2> findChipPos = new List<Pos2>();
    /// <summary>
    /// Positions hit by the bonus fired this step. They are merged into findChipPos without
    /// duplicates.
    /// </summary>
    private List<Pos2> bonusChipPos = new List<Pos2>();
    /// <summary>
    /// Gates Update's timer, colour clicks and Process. Only Play lets the clock run and moves
    /// through.
    /// </summary>
    private E_GameState gameState = E_GameState.Play;
    private Pos2 userStartChipPos = new Pos2(0, 0);

    private void Awake()
    {
        // Sets the target frame rate to 30.
        Application.targetFrameRate = 30;

        gameInterface = gameObject.GetComponent<GameInterface>();
        grid = GameObject.Find("Grid").GetComponent<Grid>();
        currPlayer = new Player();

        colorButtonManager = gameObject.GetComponent<ColorButtonManager>();
        chipManager = gameObject.GetComponent<ChipManager>();
    }

    // Use this for initialization
    private void Start()
    {
        AudioManager.Instance.PlayMusic(AudioCollection.Instance.gameMusicAudioClip, true);
        colorButtonManager.SetClickButtonEvent(OnClickColorButton);

        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            // Derives each chip's grid position from its array index. Those positions are fixed
            // from here on, because stages only change colours and flags.
            chipManager.Chips[i].Pos = Pos2.Pars(i, Grid.CELL_COL);
            chipManager.Chips[i].transform.position = grid.GetCellPosition(chipManager.Chips[i].Pos);
            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = E_BoostType.None;
            chipManager.Chips[i].IsClose = true;
            grid.SetChip(chipManager.Chips[i], Pos2.Pars(i, Grid.CELL_COL));
        }

        // A save exists only if the game was paused and never resumed to a restart or game over.
        // Either path ends up starting a stage.
        if (SaveManager.Exists()) { Load(); }
        else { Restart(); }
    }

    // Update is called once per frame
    private void Update()
    {
        if (gameState == E_GameState.Play)
        {
            // Time is the remaining shared budget. TimeLeft counts the seconds spent on the
            // current stage, since StartStage resets it to 0.
            currPlayer.Time -= Time.deltaTime;
            currPlayer.TimeLeft += Time.deltaTime;

            if (currPlayer.Time <= 0f)
            {
                GameOver();
            }
        }
    }

    private void Save()
    {
        SaveDescript saveDescript = new SaveDescript();
        saveDescript.chips = new Chip[chipManager.Chips.Length];

        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            saveDescript.chips[i] = chipManager.Chips[i].Chip;
        }

        saveDescript.player = currPlayer;
        SaveManager.Save(saveDescript);
    }

    /// <summary>
    /// Restores chips and player from the save, then rebuilds userChipPos from every closed chip.
    /// The save is deleted afterwards, so it is read only once.
    /// </summary>
    private void Load()
    {
        userChipPos.Clear();

        SaveDescript saveDescript = SaveManager.Load();

        for (int i = 0; i < saveDescript.chips.Length; i++)
        {
            chipManager.Chips[i].Chip = saveDescript.chips[i];

            if (saveDescript.chips[i].isClose)
            {
                userChipPos.Add(saveDescript.chips[i].pos);
            }
        }

        currPlayer = saveDescript.player;

        // Reopens all colour buttons and then closes only the one saved as the current colour.
        // None means no button stays closed.
        colorButtonManager.OpenColorButtons();
        if (currPlayer.ColorType != E_ColorType.None)
        {
            colorButtonManager.ColorButtons[(int)currPlayer.ColorType].IsClose = true;
        }

        // If every chip was closed when saved, the stage had already been won, so a new stage is
        // dealt.
        if (userChipPos.Count == chipManager.Chips.Length)
        {
            StartCoroutine(StartStage(1f));
        }

        SaveManager.Delete();
    }

    private void OnApplicationPause(bool pause)
    {
        // Reacts only when the application is being paused, not when it resumes.
        if (!pause)
        {
            return;
        }

        // Shows the pause window and saves only during play. A game already paused or over is left
        // alone.
        if (gameState == E_GameState.Play)
        {
            gameInterface.GamePage = E_GamePage.GamePause;
            Pause();
        }
    }

    public void Restart()
    {
        // A stage end still playing out belongs to the game that is left; the advert after a game
        // over still shows.
        if (gameState != E_GameState.End)
        {
            StopAllCoroutines();
        }

        AudioManager.Instance.PauseMusic(false);

        gameState = E_GameState.Play;

        currPlayer.Score = 0;
        // Score and stage reset, while Player's static counters used by achievements carry over
        // between games.
        currPlayer.Time = Settings.TIME_MAX;

        currPlayer.Stage = 0;
        currPlayer.Stage17StepsOrLessInRowCount = 0;

        StartCoroutine(StartStage(1f));

        if (SaveManager.Exists())
        {
            SaveManager.Delete();
        }
    }

    public void Pause()
    {
        AudioManager.Instance.PauseMusic(true);

        gameState = E_GameState.Pause;
        // Saving on every pause is what lets Start resume the game through Load.
        Save();
    }

    public void Resume()
    {
        AudioManager.Instance.PauseMusic(false);

        gameState = E_GameState.Play;
    }

    public void GameOver()
    {
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlaySound(AudioCollection.Instance.gameOverAudioClip);

        // GamesPlayedCount is static, so it accumulates across games.
        Player.GamesPlayedCount++;

        if (currPlayer.Score > UserProfile.Instance.BestScore)
        {
            UserProfile.Instance.BestScore = currPlayer.Score;
        }
        
        gameState = E_GameState.End;
        // Sets the clock to exactly zero, since the last Update frame may have pushed it below
        // zero.
        currPlayer.Time = 0f;
        gameInterface.GameOver();

        if (Player.GamesPlayedCount >= 1) { AchievementManager.Instance.Complete(E_AchievementID.Discoverer); }
        if (Player.GamesPlayedCount >= 100) { AchievementManager.Instance.Complete(E_AchievementID.Blacksmith); }
        if (Player.GamesPlayedCount >= 500) { AchievementManager.Instance.Complete(E_AchievementID.Mason); }

        if (UserProfile.Instance.BestScore >= 7500) { AchievementManager.Instance.Complete(E_AchievementID.Master); }
        if (UserProfile.Instance.BestScore >= 15000) { AchievementManager.Instance.Complete(E_AchievementID.Expert); }
        if (UserProfile.Instance.BestScore >= 30000) { AchievementManager.Instance.Complete(E_AchievementID.Adept); }

        if (Player.IsShowAds)
        {
            StartCoroutine(ShowBanner(1f));
        }

        // Deletes any pause save so the next launch starts a fresh game instead of resuming a
        // finished one.
        if (SaveManager.Exists())
        {
            SaveManager.Delete();
        }
    }

    private IEnumerator ShowBanner(float wait)
    {
        // Waits before showing the video. If the placement is not ready, nothing is shown and no
        // retry is made.
        yield return new WaitForSeconds(wait);

        // Check if UnityAds ready before calling Show method:
        if (Advertisement.IsReady(Settings.UNITY_ADS_VIDEO))
        {
            Advertisement.Show(Settings.UNITY_ADS_VIDEO);
        }
    }

    private IEnumerator StartStage(float wait)
    {
        // Blocks clicks and the timer while the board is closed and redealt.
        gameState = E_GameState.Pause;
        chipManager.CloseChips();

        yield return new WaitForSeconds(wait);
        AudioManager.Instance.PlaySound(AudioCollection.Instance.tranzitionAudioClip);

        // Play returns only if the game page is still GamePlay when the wait ends. If the pause
        // window opened meanwhile, the state stays Pause until Resume.
        if (gameInterface.GamePage == E_GamePage.GamePlay)
        {
            gameState = E_GameState.Play;
        }

        userChipPos.Clear();
        userChipPos.Add(userStartChipPos);

        currPlayer.ColorType = E_ColorType.None;
        currPlayer.Steps = 0;
        currPlayer.TimeLeft = 0;

        colorButtonManager.OpenColorButtons();

        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            // Random.Range with ints excludes the upper bound, so colours run from 0 to COLOR_MAX
            // minus 1.
            E_ColorType colorType = (E_ColorType)Random.Range(0, Settings.COLOR_MAX);
            chipManager.Chips[i].ColorType = colorType;
            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = E_BoostType.None;
            chipManager.Chips[i].IsClose = true;
        }

        // Picks one chip for the stage's bonus and never picks index 0. The bonus type is enum
        // value 0 to 3.
        int chipIndex = Random.Range(1, Grid.CELL_COUNT);
        E_BonusType bonusType = (E_BonusType)Random.Range(0, 4);
        chipManager.Chips[chipIndex].BonusType = bonusType;

        chipManager.OpenChips();
        // The start cell is the player's from the start, so it is taken at once.
        grid.GetChip(userStartChipPos).Close();
    }

    /// <summary>
    /// Ignores clicks while not playing and repeats of the current colour, so a step is never spent
    /// on a colour that captures nothing new.
    /// </summary>
    public void OnClickColorButton(E_ColorType colorType)
    {
        if (gameState == E_GameState.Play && currPlayer.ColorType != colorType)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

            // Reopens every button and then closes the chosen one, leaving exactly one button
            // marked as current.
            colorButtonManager.OpenColorButtons();
            colorButtonManager.ColorButtons[(int)colorType].Close();
            currPlayer.ColorType = colorType;

            Process();
        }
    }

    /// <summary>
    /// One step of the flood. The step counter rises first, and each owned position then looks for
    /// adjacent chips of the chosen colour. The first captured chip carrying a bonus fires it.
    /// </summary>
    private void Process()
    {
        if (gameState != E_GameState.Play)
        {
            return;
        }

        currPlayer.Steps++;
        findChipPos.Clear();
        bonusChipPos.Clear();

        foreach (var item in userChipPos)
        {
            grid.FindAroundChipPos(item, currPlayer.ColorType, ref userChipPos, ref findChipPos);
        }

        foreach (var item in findChipPos)
        {
            if (grid.GetChip(item).BonusType != E_BonusType.None)
            {
                ActivationBonus(item);
                // Only one bonus fires per step, even if several bonus chips were captured.
                break;
            }
        }

        foreach (var item in bonusChipPos)
        {
            if (!findChipPos.Contains(item))
            {
                findChipPos.Add(item);
            }
        }

        userChipPos.AddRange(findChipPos);

        // The capture sound depends on the count: 1 to 3 cells, 4 to 6 cells, or 7 and more. Zero
        // cells plays no sound.
        if (findChipPos.Count > 6)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close3AudioClip);
        }
        else if (findChipPos.Count > 3)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close2AudioClip);
        }
        else if (findChipPos.Count > 0)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close1AudioClip);
        }

        // Closes each owned chip that is still open. Chips already closed, like those a bonus
        // closed with its own effect, are skipped.
        foreach (var item in userChipPos)
        {
            ChipObject chip = grid.GetChip(item);

            if (!chip.IsClose)
            {
                chip.Close();
            }
        }

        if (findChipPos.Count >= 15) { AchievementManager.Instance.Complete(E_AchievementID.Bomber); }
        if (findChipPos.Count >= 20) { AchievementManager.Instance.Complete(E_AchievementID.Firestarter); }

        // Scores 10 points per captured cell, so 7 cells give 70. The pop-up appears at the last
        // captured cell, which is why it is guarded against an empty list.
        int score = 10 * findChipPos.Count;

        if (score > 0)
        {
            currPlayer.Score += score;
            gameInterface.ShowPopUpDigit(grid.GetCellPosition(findChipPos[findChipPos.Count - 1]), "+" + score.ToString());
        }

        // Each step beyond STEPS_MAX costs TIME_MINUS seconds from the budget, on every such step.
        if (currPlayer.Steps > Settings.STEPS_MAX)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.overStepsAudioClip);
            currPlayer.Time -= Settings.TIME_MINUS;
            gameInterface.ShowPopUpDigit(new Vector3(0f, 346f, 0f), "-" + Settings.TIME_MINUS + LocalizationManager.Instance.sec, UiPopUpText.redColor);
        }

        if (userChipPos.Count == chipManager.Chips.Length)
        {
            // Rewards are staged in time. The alert comes at 0.5 seconds, the bonus score at 1.7,
            // the bonus time at 2.9 and the next stage at 3.4. Finishing exactly on STEPS_MAX
            // gives 0.5, 1.7 and then the stage at 2.2. Going over gives the alert and then the
            // stage at 1.0.
            float wait = 0.5f;
            StartCoroutine(AlertClosedField(wait));
            
            if (currPlayer.Steps <= Settings.STEPS_MAX)
            {
                wait += 1.2f;
                StartCoroutine(AddBonusScore(Settings.BONUS_SCORE, wait));
            }

            if (currPlayer.Steps < Settings.STEPS_MAX)
            {
                wait += 1.2f;
                // Bonus time is TIME_PLUSE for each step left unused. Finishing 3 under STEPS_MAX
                // gives 3 times TIME_PLUSE.
                StartCoroutine(AddBonusTime(Settings.TIME_PLUSE * (Settings.STEPS_MAX - currPlayer.Steps), Settings.STEPS_MAX - currPlayer.Steps, wait));
            }

            wait += 0.5f;
            currPlayer.Stage++;

            if (currPlayer.Steps <= 17) { Player.Stage17StepsOrLessCount++; }
            if (currPlayer.Steps <= 21) { Player.Stage21StepsOrLessCount++; }
            if (currPlayer.Steps == 21) { Player.StageEqual21StepsCount++; }

            // This in-row counter starts again on a slower stage and in Restart.
            if (currPlayer.Steps <= 17)
            {
                currPlayer.Stage17StepsOrLessInRowCount++;
            }
            else
            {
                currPlayer.Stage17StepsOrLessInRowCount = 0;
            }

            if (Player.Stage21StepsOrLessCount >= 100) { AchievementManager.Instance.Complete(E_AchievementID.Disciple); }
            if (Player.Stage21StepsOrLessCount >= 500) { AchievementManager.Instance.Complete(E_AchievementID.Grandmaster); }

            if (currPlayer.Stage17StepsOrLessInRowCount >= 5) { AchievementManager.Instance.Complete(E_AchievementID.Explorer); }
            if (Player.Stage17StepsOrLessCount >= 50) { AchievementManager.Instance.Complete(E_AchievementID.Pathfinder); }

            if (Player.StageEqual21StepsCount >= 50) { AchievementManager.Instance.Complete(E_AchievementID.Jeweller); }
            if (Player.StageEqual21StepsCount >= 100) { AchievementManager.Instance.Complete(E_AchievementID.Hawkeye); }
            if (Player.StageEqual21StepsCount >= 250) { AchievementManager.Instance.Complete(E_AchievementID.Sniper); }

            if (currPlayer.Stage >= 15) { AchievementManager.Instance.Complete(E_AchievementID.Plowman); }
            if (currPlayer.Stage >= 25) { AchievementManager.Instance.Complete(E_AchievementID.DraftHorse); }

            // TimeLeft is the seconds spent on this stage, so these thresholds reward fast clears.
            if (currPlayer.TimeLeft <= 15f) { AchievementManager.Instance.Complete(E_AchievementID.Hound); }
            if (currPlayer.TimeLeft <= 10f) { AchievementManager.Instance.Complete(E_AchievementID.Rabbit); }
            if (currPlayer.TimeLeft <= 8f) { AchievementManager.Instance.Complete(E_AchievementID.Flash); }

            StartCoroutine(StartStage(wait));
        }
    }

    /// <summary>
    /// Picks the end-of-stage message by steps used: more than 17, 13 to 17, or 12 and fewer.
    /// </summary>
    private IEnumerator AlertClosedField(float wait)
    {
        yield return new WaitForSeconds(wait);
        AudioManager.Instance.PlaySound(AudioCollection.Instance.stageEndAudioClip);
        
        if (currPlayer.Steps > 17)
        {
            gameInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.closedField);
        }
        else if (currPlayer.Steps > 12)
        {
            gameInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.excellent);
        }
        else
        {
            gameInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.ingenious);
        }
    }

    private IEnumerator AddBonusScore(int score, float wait)
    {
        yield return new WaitForSeconds(wait);
        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsScoreAudioClip);
        currPlayer.Score += score;
        gameInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.addBonusPoints, "+" + score.ToString());
    }

    private IEnumerator AddBonusTime(float time, int step, float wait)
    {
        yield return new WaitForSeconds(wait);
        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsTimeAudioClip);

        CreateLineRain(new Vector3(-260f, 343f, 0f), new Vector3(260f, 343f, 0f));

        currPlayer.Time += time;
        gameInterface.ShowPopUpText(Grid.CENTER_POSITION, string.Format(LocalizationManager.Instance.addTime, step), "+" + time + " " + LocalizationManager.Instance.seconds);

        // Awarded when the bonus pushes the clock above its starting maximum.
        if (currPlayer.Time > Settings.TIME_MAX) { AchievementManager.Instance.Complete(E_AchievementID.Timebreaker); }
        if (time >= 15f) { AchievementManager.Instance.Complete(E_AchievementID.Overclocker); }
        if (time >= 25f) { AchievementManager.Instance.Complete(E_AchievementID.Chronos); }
    }

    /// <summary>
    /// Extends findChipPos and bonusChipPos according to the bonus chip's type. Cells hit directly
    /// are flooded onward using the bonus chip's own colour.
    /// </summary>
    private void ActivationBonus(Pos2 bonusPos)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsAudioClip);
        ChipObject selectedChip = grid.GetChip(bonusPos);

        switch (grid.GetChip(bonusPos).BonusType)
        {
            case E_BonusType.Bomb:
                {
                    // Collects the bomb area around every owned and every newly captured position.
                    // Each hit cell then floods outward in the bonus chip's colour.
                    foreach (var item in userChipPos)
                    {
                        grid.FindBonusBombChipPos(item, ref findChipPos, ref bonusChipPos);
                    }

                    foreach (var item in findChipPos)
                    {
                        grid.FindBonusBombChipPos(item, ref findChipPos, ref bonusChipPos);
                    }

                    foreach (var rootPos in bonusChipPos)
                    {
                        grid.FindAroundChipPos(rootPos, selectedChip.ColorType, ref userChipPos, ref findChipPos);
                    }

                    foreach (var item in bonusChipPos)
                    {
                        grid.GetChip(item).CloseWithBonus();
                    }
                }
                break;

            case E_BonusType.Firework:
                {
                    // Выбор подходящего цвета
                    List<E_ColorType> colorsList = new List<E_ColorType>();

                    // Gathers the distinct colours of open, uncaptured chips that differ from the
                    // bonus chip's colour.
                    foreach (ChipObject item in chipManager.Chips)
                    {
                        if (!item.IsClose
                            && item.ColorType != selectedChip.ColorType
                            && !colorsList.Contains(item.ColorType)
                            && !findChipPos.Contains(item.Pos))
                        {
                            colorsList.Add(item.ColorType);
                        }
                    }

                    // With no other colour left, the firework does nothing besides its own
                    // activation.
                    if (colorsList.Count > 0)
                    {
                        E_ColorType randomColorType = colorsList[Random.Range(0, colorsList.Count)];

                        // Recolours each open, uncaptured chip of the bonus colour to one random
                        // remaining colour, drawing a line from the bonus to each one.
                        foreach (ChipObject item in chipManager.Chips)
                        {
                            if (!item.IsClose
                                && item.ColorType == selectedChip.ColorType
                                && !findChipPos.Contains(item.Pos))
                            {
                                CreateLineRain(grid.GetCellPosition(bonusPos), item.transform.position);
                                item.ReplaceColorType(randomColorType, 0.6f);
                            }
                        }
                    }
                }
                break;

            case E_BonusType.LineHort:
                {
                    // Draws the line from column 0 to column 7 of the bonus chip's row.
                    CreateLineRain(grid.GetCellPosition(0, bonusPos.y), grid.GetCellPosition(7, bonusPos.y));

                    grid.FindBonusLineHortChipPos(bonusPos, ref findChipPos, ref bonusChipPos);

                    foreach (var item in bonusChipPos)
                    {
                        grid.FindAroundChipPos(item, selectedChip.ColorType, ref userChipPos, ref findChipPos);
                    }

                    float tempWait = 0f;

                    foreach (var item in bonusChipPos)
                    {
                        // Hands each closed cell an increasing value of 0.05, 0.10, 0.15 and so
                        // on, so the row closes in sequence.
                        tempWait += 0.05f;
                        grid.GetChip(item).CloseWithBonus(tempWait);
                    }
                }
                break;

            case E_BonusType.LineVert:
                {
                    CreateLineRain(grid.GetCellPosition(bonusPos.x, 0), grid.GetCellPosition(bonusPos.x, 7));

                    grid.FindBonusLineVertChipPos(bonusPos, ref findChipPos, ref bonusChipPos);

                    foreach (var item in bonusChipPos)
                    {
                        grid.FindAroundChipPos(item, selectedChip.ColorType, ref userChipPos, ref findChipPos);
                    }

                    float tempWait = 0f;

                    foreach (var item in bonusChipPos)
                    {
                        tempWait += 0.05f;
                        grid.GetChip(item).CloseWithBonus(tempWait);
                    }
                }
                break;
        }

        selectedChip.ActivateBonus();
    }

    /// <summary>
    /// Spawns the line effect at the midpoint between from and to, scaled and turned to span the
    /// two points.
    /// </summary>
    private void CreateLineRain(Vector3 from, Vector3 to)
    {
        Vector3 scale = Vector3.one;
        // Scale grows with the span. For example, the 520-unit bonus-time line gives (520 + 64) /
        // 850, which is about 0.69.
        scale.x = scale.y = (Vector3.Distance(from, to) + 64f) / 850f;

        Vector3 rotation = Vector3.zero;
        rotation.z = Vector3.Angle(Vector3.right, to - from);

        // Vector3.Angle returns an unsigned 0 to 180 degrees, so the sign is flipped when the
        // target lies below the start to turn the other way.
        if (to.y < from.y)
        {
            rotation.z *= -1f;
        }

        GameObject lineRainObject = TrashMan.spawn(lineRainPrefab);
        lineRainObject.transform.localPosition = Vector3.Lerp(from, to, 0.5f);
        lineRainObject.transform.localScale = scale;
        lineRainObject.transform.Rotate(rotation);
    }
}
