/*
 * Runs one quest attempt on a board of chips: each color the player picks adds to the owned region
 * the chips that the grid finds around it for that color, and taking the whole field ends a stage
 * and deals a new board. Start places the chips on the grid and loads the current quest. Restart
 * resets limits, task and rules, then either spends energy or opens the energy window. The chosen
 * boost goes through SetBoost to ApplyBoostAnimation or StartStage, and both call GenerationBoard.
 * Each color click runs Process, which scores the step, applies rules and task checks, and on a
 * full field schedules the bonus coroutines and EndStage, which picks a loss, a win or the next
 * StartStage. gameState gates everything: time runs and clicks count only in Play, and Win and
 * Loss set End at once through GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestControl : MonoBehaviour
{
    /// <summary>
    /// Pooled effect spawned by CreateLineRain, which stretches and turns it between two points.
    /// </summary>
    [SerializeField] GameObject lineRainPrefab;
    [SerializeField] UiBoostAnimation boostAnimation;
    /// <summary>
    /// Shown when the step boost is applied and hidden on every Restart; the color overflow object
    /// below works the same way for the color boost.
    /// </summary>
    [SerializeField] GameObject overflowStepsGameObject;
    [SerializeField] GameObject overflowColorGameObject;

    QuestTutorialControl questTutorialControl;

    QuestInterface questInterface;
    Grid grid;

    ColorButtonManager colorButtonManager;
    ChipManager chipManager;

    Player player;
    Quest quest;

    E_GameState gameState;

    bool isTutorial;

    // Whether the energy of the current attempt is spent; it is not when the player left for the
    // store from the energy window. Static, since the store is in another scene.
    static bool isEnergySpent;

    /// <summary>
    /// Cells the player owns in the current stage. Entry 0 is always userStartChipPos, added first
    /// by GenerationBoard, and the field counts as closed when this list is as long as the chip
    /// array.
    /// </summary>
    List<Pos2> userChipPos = new List<Pos2>();
    /// <summary>
    /// Cells taken by the current step only, refilled by Process and extended by ActivationBonus.
    /// </summary>
    List<Pos2> findChipPos = new List<Pos2>();
    /// <summary>
    /// Cells hit by a bonus effect in the current step; Process merges them into findChipPos
    /// without duplicates.
    /// </summary>
    List<Pos2> bonusChipPos = new List<Pos2>();

    Pos2 userStartChipPos = new Pos2(0, 0);

    /// <summary>
    /// Step limit for a stage: steps beyond it cost time, and unused steps give bonus time. Taken
    /// from the quest on Restart and raised by 2 by the step boost.
    /// </summary>
    int stepsMax;
    float timeMax;
    /// <summary>
    /// Seconds granted per unused step at the end of a stage. It is 0 under WithoutBonusTime and
    /// negative under ReverseBonusTime.
    /// </summary>
    float timePluse;
    /// <summary>
    /// Exclusive upper bound for Random.Range when chip colors are drawn. The color boost lowers it
    /// by one, so the highest color index stops being generated.
    /// </summary>
    int chipColorMax;

    E_BoostType boostType;

    public delegate void QuestDelegate();
    /// <summary>
    /// Raised after a new board is generated, at the start of every stage and after a boost
    /// animation.
    /// </summary>
    public event QuestDelegate startStageEvent;
    /// <summary>
    /// Raised after a finished stage is followed by a new one; it is not raised when the stage end
    /// leads to a win or loss.
    /// </summary>
    public event QuestDelegate endStageEvent;

    public Player CurrPlayer
    {
        get
        {
            return player;
        }
    }

    public int StepsMax
    {
        get
        {
            return stepsMax;
        }
    }

    public float TimeMax
    {
        get
        {
            return timeMax;
        }
    }

    public float TimePluse
    {
        get
        {
            return timePluse;
        }
    }

    public int ChipColorMax
    {
        get
        {
            return chipColorMax;
        }
    }

    public bool IsTutorial
    {
        set
        {
            isTutorial = value;
        }

        get
        {
            return isTutorial;
        }
    }

    public Quest CurrQuest
    {
        get
        {
            return quest;
        }
    }

    public E_BoostType BoostType
    {
        get
        {
            return boostType;
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 30;

        questTutorialControl = gameObject.GetComponent<QuestTutorialControl>();

        questInterface = gameObject.GetComponent<QuestInterface>();

        // Needs a scene object named exactly Grid; without it this line throws.
        grid = GameObject.Find("Grid").GetComponent<Grid>();

        player = new Player();

        colorButtonManager = gameObject.GetComponent<ColorButtonManager>();
        chipManager = gameObject.GetComponent<ChipManager>();
    }

    void Start()
    {
        AudioManager.Instance.PlayMusic(AudioCollection.Instance.gameMusicAudioClip, true);

        colorButtonManager.SetClickButtonEvent(OnClickColorButton);

        // The grid position of each chip comes from its array index, so chip i always sits in cell
        // i. GenerationBoard and Process index the Chips array directly and rely on this.
        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            chipManager.Chips[i].Pos = Pos2.Pars(i, Grid.CELL_COL);
            chipManager.Chips[i].transform.position = grid.GetCellPosition(chipManager.Chips[i].Pos);

            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = E_BoostType.None;

            chipManager.Chips[i].IsMine = false;
            chipManager.Chips[i].IsClose = true;

            grid.SetChip(chipManager.Chips[i], Pos2.Pars(i, Grid.CELL_COL));
        }

        // Loading the quest runs Restart, so the first attempt starts from here.
        LoadQuest(QuestManager.Instance.CurrQuestIndex);
    }

    void Update()
    {
        // Time runs only in Play, so Pause, End, the tutorial and the stage-end pause all freeze
        // the countdown.
        if(gameState == E_GameState.Play)
        {
            player.Time -= Time.deltaTime;
            // TimeLeft counts up from 0 at each new board, so it holds the seconds spent on the
            // current stage; the stage-end achievements read it.
            player.TimeLeft += Time.deltaTime;

            if (player.Time <= 0)
            {
                player.Time = 0;

                // Loss calls GameOver before its first yield, which sets End, so this branch does
                // not run again on the next frame.
                StartCoroutine(Loss(E_LossType.TimeOver));
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only going into the background matters, and tutorials are never paused here.
        if (!pause || isTutorial) return;

        if (gameState == E_GameState.Play)
        {
            questInterface.QuestPage = E_QuestPage.Pause;
            Pause();
        }
    }

    public void LoadQuest(int index)
    {
        quest = QuestManager.Instance.LoadQuest(index);

        Debug.Log("Quest id: " + quest.Index);
        Debug.Log(quest.Description);

        Restart();
    }

    public void Restart()
    {
        // A stage end still playing out belongs to the attempt that is left; a win or loss already
        // decided still shows.
        if (gameState != E_GameState.End)
        {
            // StopAllCoroutines cancels pending boost animations, stage starts and bonus
            // coroutines that belong to the attempt being left.
            StopAllCoroutines();
        }

        AudioManager.Instance.PauseMusic(false);

        isTutorial = questTutorialControl.IsTutorial(quest.Index);
        if (isTutorial) questTutorialControl.Restart(quest.Index);

        stepsMax = quest.Steps;
        timeMax = quest.Time;

        // The task and every rule keep counters across steps and stages, so these resets start
        // each attempt from zero.
        quest.Task.Reset();

        foreach (QuestRule questRule in quest.Rules.Values)
        {
            questRule.Reset();
        }

        // Bonus time rule: WithoutBonusTime sets 0, otherwise Settings.TIME_PLUSE is used, and
        // ReverseBonusTime then flips the sign. With both rules the value stays 0, because 0 × -1
        // is 0.
        if (quest.Rules.ContainsKey(E_QuestRule.WithoutBonusTime))
        {
            timePluse = 0;
        }
        else
        {
            timePluse = Settings.TIME_PLUSE;
        }

        if (quest.Rules.ContainsKey(E_QuestRule.ReverseBonusTime))
        {
            timePluse *= -1;
        }

        // Undoes a color boost from the previous attempt.
        chipColorMax = Settings.COLOR_MAX;

        boostType = E_BoostType.None;

        overflowStepsGameObject.SetActive(false);
        overflowColorGameObject.SetActive(false);

        player.Score = 0;
        player.Time = timeMax;
        player.Stage = 0;

        // Counts consecutive stages closed in 17 steps or less within this attempt; the Explorer
        // check in Process reads it.
        player.Stage17StepsOrLessInRowCount = 0;

        questInterface.SetTitle();

        // Coming back from the store goes straight to boost selection. Energy was already spent
        // before the player left for the store, unless the player left from the energy window.
        if (MenuControl.targetMenuPage == E_MenuPage.Store)
        {
            MenuControl.targetMenuPage = E_MenuPage.None;
            if (!isEnergySpent) Player.RemoveEnergy();
            isEnergySpent = true;
            questInterface.QuestPage = E_QuestPage.BoostSelect;
        }
        else if (Player.Energy > 0)
        {
            // The normal path: one energy is spent for each attempt, and the player sees the task
            // page before the boost choice.
            Player.RemoveEnergy();
            isEnergySpent = true;
            questInterface.QuestPage = E_QuestPage.Task;
        }
        else if (!EnergyWindow.Instance.IsActive)
        {
            isEnergySpent = false;
            // The handlers are added only when the window is not open yet; hiding the window
            // drops them. A reward grants 1 energy, and Restart then spends it at once.
            EnergyWindow.Instance.videoResultEvent += (bool isReward) =>
            {
                if (isReward)
                {
                    Player.AddEnergy(1);

                    Restart();

                    EnergyWindow.Instance.Hide();
                }
            };

            EnergyWindow.Instance.clickStoreButtonEvent += () =>
            {
                MenuControl.targetMenuPage = E_MenuPage.Store;
                SceneControl.Instance.LoadScene(E_SceneID.Menu);
            };

            EnergyWindow.Instance.Show();
        }
    }

    public void SetBoost(E_BoostType boostType)
    {
        AudioManager.Instance.PauseMusic(false);

        this.boostType = boostType;

        // Using a boost spends one from its stock; E_BoostType.None spends nothing.
        switch (boostType)
        {
            case E_BoostType.BoostStep:
                Player.BoostStepCount--;
                break;
            case E_BoostType.BoostTime:
                Player.BoostTimeCount--;
                break;
            case E_BoostType.BoostColor:
                Player.BoostColorCount--;
                break;
        };

        // A boost path builds its own board inside ApplyBoostAnimation, so StartStage is used only
        // without a boost.
        if (this.boostType != E_BoostType.None)
        {
            StartCoroutine(ApplyBoostAnimation());
        }
        else StartCoroutine(StartStage(0.5f));
    }

    /// <summary>
    /// A timed sequence that deals the board, plays the boost effect, applies its gain and then
    /// starts play. The waits add up to 3.2 seconds, or 3.6 for the step boost.
    /// </summary>
    IEnumerator ApplyBoostAnimation()
    {
        yield return new WaitForSeconds(0.5f);

        // The board is dealt before the boost changes chipColorMax, so for the color boost this
        // board was drawn with the full color range.
        GenerationBoard();

        yield return new WaitForSeconds(1);

        boostAnimation.Show(boostType);

        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsAudioClip);

        switch (boostType)
        {
            case E_BoostType.BoostStep:
                CreateLineRain(Grid.CENTER_POSITION, new Vector3(184, 394));
                break;
            case E_BoostType.BoostTime:
                CreateLineRain(Grid.CENTER_POSITION, new Vector3(-253, 340));
                break;
            case E_BoostType.BoostColor:
                // Starts at 1, so chip 0 is skipped. Every other chip of Color7 is recolored to
                // Color0, which removes that color from the board already dealt.
                int loop = 1;
                while (loop < chipManager.Chips.Length)
                {
                    if (chipManager.Chips[loop].ColorType == E_ColorType.Color7)
                    {
                        CreateLineRain(Grid.CENTER_POSITION, chipManager.Chips[loop].transform.position);
                        chipManager.Chips[loop].ReplaceColorType(E_ColorType.Color0);
                    }

                    loop++;
                }

                CreateLineRain(Grid.CENTER_POSITION, new Vector3(193, -406));
                break;
        };

        yield return new WaitForSeconds(0.7f);

        switch (boostType)
        {
            case E_BoostType.BoostStep:
                overflowStepsGameObject.SetActive(true);

                yield return new WaitForSeconds(0.4f);

                // Takes effect after the overflow visual; for example, a quest limit of 21 steps
                // becomes 23 for the rest of the attempt.
                stepsMax += 2;
                break;
            case E_BoostType.BoostTime:
                AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsTimeAudioClip);

                CreateLineRain(new Vector3(-260, 343), new Vector3(260, 343));

                timeMax += 30f;
                // The clock is refilled to the raised maximum, so a quest time of 60 starts the
                // attempt at 90.
                player.Time = timeMax;

                break;
            case E_BoostType.BoostColor:
                overflowColorGameObject.SetActive(true);
                colorButtonManager.CloseColorButton(E_ColorType.Color7);
                // From the next board on, Random.Range(0, chipColorMax) no longer produces the
                // highest color index; Restart restores the full range.
                chipColorMax--;
                break;
        };

        yield return new WaitForSeconds(0.5f);

        // In a tutorial the state is left as it is, and SkipTutorial or the tutorial flow switches
        // to Play later.
        if (!isTutorial) gameState = E_GameState.Play;

        if (startStageEvent != null) startStageEvent.Invoke();
    }

    public void Pause()
    {
        if (!isTutorial)
        {
            AudioManager.Instance.PauseMusic(true);
        }

        gameState = E_GameState.Pause;
    }

    public void SkipTutorial()
    {
        // Play is resumed only from the board itself or from boost selection; other pages keep the
        // current state.
        if (questInterface.QuestPage == E_QuestPage.None || questInterface.QuestPage == E_QuestPage.BoostSelect)
        {
            gameState = E_GameState.Play;
        }
    }

    public void Resume()
    {
        AudioManager.Instance.PauseMusic(false);

        gameState = E_GameState.Play;
    }

    void GameOver()
    {
        // Setting End first stops the countdown in Update and color clicks before the result page
        // appears a second later.
        gameState = E_GameState.End;

        // The total count of finished games drives three achievements at 1, 100 and 500 games.
        Player.GamesPlayedCount++;

        if (Player.GamesPlayedCount >= 1)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Discoverer);
        }

        if (Player.GamesPlayedCount >= 100)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Blacksmith);
        }

        if (Player.GamesPlayedCount >= 500)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Mason);
        }
    }

    IEnumerator Win()
    {
        GameOver();

        yield return new WaitForSeconds(1);

        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlaySound(AudioCollection.Instance.questWinAudioClip);

        // A win gives back one energy, the amount an attempt costs in Restart.
        Player.AddEnergy(1);

        questInterface.QuestPage = E_QuestPage.Win;
    }

    IEnumerator Loss(E_LossType lossType)
    {
        // The reason is stored on the quest before the Loss page is shown.
        quest.LossType = lossType;

        GameOver();

        yield return new WaitForSeconds(1);

        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlaySound(AudioCollection.Instance.gameOverAudioClip);

        questInterface.QuestPage = E_QuestPage.Loss;
    }

    IEnumerator StartStage(float wait)
    {
        yield return new WaitForSeconds(wait);

        // A tutorial starts paused, and outside a tutorial play resumes only when the Play page is
        // showing. In any other case gameState keeps its value, for example the Pause set by
        // EndStage.
        if (isTutorial)
        {
            gameState = E_GameState.Pause;
        } else if (questInterface.QuestPage == E_QuestPage.Play)
        {
            gameState = E_GameState.Play;
        }

        GenerationBoard();

        // Listeners are told only after the new board exists.
        if (startStageEvent != null) startStageEvent.Invoke();
    }

    /// <summary>
    /// Deals a fresh board for the current stage: it resets the owned region to the start cell,
    /// draws colors or takes the tutorial's colors, places one bonus, applies the board-level quest
    /// rules, places a key when the task asks for one, then opens the board and takes the start
    /// cell.
    /// </summary>
    void GenerationBoard()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.tranzitionAudioClip);

        userChipPos.Clear();
        userChipPos.Add(userStartChipPos);

        player.ColorType = E_ColorType.None;
        // Per-stage counters: steps, the last color and the stage timer start from zero on each
        // board.
        player.Steps = 0;
        player.TimeLeft = 0;

        colorButtonManager.SetBoostType(boostType);
        colorButtonManager.OpenColorButtons();

        for (int i = 0; i < chipManager.Chips.Length; i++)
        {
            if (isTutorial && questTutorialControl.ChipColors != null)
            {
                chipManager.Chips[i].ColorType = questTutorialControl.ChipColors[i];
            } else
            {
                // Random.Range on ints excludes the upper bound, so colors 0 to chipColorMax - 1
                // are drawn.
                chipManager.Chips[i].ColorType = (E_ColorType)Random.Range(0, chipColorMax);
            };

            chipManager.Chips[i].BonusType = E_BonusType.None;
            chipManager.Chips[i].BoostType = this.boostType;

            chipManager.Chips[i].IsKey = false;

            chipManager.Chips[i].IsMine = false;
            chipManager.Chips[i].IsClose = true;
            chipManager.Chips[i].IsOverflow = false;
        }

        int bonusIndex = 0;

        if (isTutorial && questTutorialControl.ChipBonusType != E_BonusType.None)
        {
            bonusIndex = questTutorialControl.ChipBonusIndex;
            chipManager.Chips[bonusIndex].BonusType = questTutorialControl.ChipBonusType;
        } else {
            // The index runs from 1 to Grid.CELL_COUNT - 1, so the bonus is never placed on chip
            // 0. The type is the E_BonusType value cast from 0 to 3.
            bonusIndex = Random.Range(1, Grid.CELL_COUNT);

            E_BonusType bonusType = (E_BonusType)Random.Range(0, 4);
            chipManager.Chips[bonusIndex].BonusType = bonusType;
        };

        // SET OVERFLOW COLOR
        if (quest.Rules.ContainsKey(E_QuestRule.PressOneColorPerStage))
        {
            PressOneColorPerStageRule rule = (PressOneColorPerStageRule)quest.Rules[E_QuestRule.PressOneColorPerStage];

            // The bonus chip and chips 1 and 8 are redrawn until none of them has the restricted
            // color; every other chip of that color except chip 0 is then marked overflow.
            while (chipManager.Chips[bonusIndex].ColorType == rule.colorType)
            {
                chipManager.Chips[bonusIndex].ColorType = (E_ColorType)Random.Range(0, chipColorMax);
            }

            while (chipManager.Chips[1].ColorType == rule.colorType)
            {
                chipManager.Chips[1].ColorType = (E_ColorType)Random.Range(0, chipColorMax);
            }

            while (chipManager.Chips[8].ColorType == rule.colorType)
            {
                chipManager.Chips[8].ColorType = (E_ColorType)Random.Range(0, chipColorMax);
            }

            for (int i = 1; i < chipManager.Chips.Length; i++)
            {
                if (chipManager.Chips[i].ColorType == rule.colorType)
                {
                    chipManager.Chips[i].IsOverflow = true;
                }
            }
        }

        if (quest.Rules.ContainsKey(E_QuestRule.EndStageLastColor))
        {
            EndStageLastColorRule rule = (EndStageLastColorRule)quest.Rules[E_QuestRule.EndStageLastColor];

            // Only the bonus chip is redrawn here; the remaining chips of the rule color are
            // marked overflow in the same way as above.
            while (chipManager.Chips[bonusIndex].ColorType == rule.colorType)
            {
                chipManager.Chips[bonusIndex].ColorType = (E_ColorType)Random.Range(0, chipColorMax);
            }

            for (int i = 1; i < chipManager.Chips.Length; i++)
            {
                if (chipManager.Chips[i].ColorType == rule.colorType)
                {
                    chipManager.Chips[i].IsOverflow = true;
                }
            }
        }

        if (quest.Rules.ContainsKey(E_QuestRule.AddChipMine))
        {
            ChipObject minedChip;
            // An index of 0 means the tutorial sets no mine, which falls through to a random cell.
            if (isTutorial && questTutorialControl.ChipMineIndex > 0)
            {
                minedChip = chipManager.Chips[questTutorialControl.ChipMineIndex];
            } else
            {
                // Random.Range(3, 8) gives 3 to 7 on each axis. The draw repeats until the cell
                // has no bonus, so the mine never shares a chip with the bonus.
                minedChip = grid.GetChip(new Pos2(Random.Range(3, 8), Random.Range(3, 8)));

                while (minedChip.BonusType != E_BonusType.None)
                {
                    minedChip = grid.GetChip(new Pos2(Random.Range(3, 8), Random.Range(3, 8)));
                }
            };

            minedChip.IsMine = true;
            // The countdown equals the cell's x + y; a mine at (3,4) gets 7 steps before Process
            // sets it off.
            minedChip.MineTimer = minedChip.Pos.x + minedChip.Pos.y;
        }

        if (quest.Rules.ContainsKey(E_QuestRule.ReverseChips))
        {
            ReverseChipsRule rule = (ReverseChipsRule)quest.Rules[E_QuestRule.ReverseChips];
            // Clearing the flag lets Process reopen chips once again in the new stage.
            rule.isReverse = false;
        }

        if (quest.Task.Task == E_QuestTask.CollectKeys)
        {
            CollectKeysTask task = (CollectKeysTask)quest.Task;

            // A key appears only on stages listed in stageIndexs, for example on stage 2 if the
            // list contains 2. The break keeps it to one key per board, and the key is placed only
            // on a chip without a bonus, at index 1 or higher.
            for (int i = 0; i < task.stageIndexs.Length; i ++)
            {
                if (task.stageIndexs[i] == player.Stage)
                {
                    int keyIndex = Random.Range(1, Grid.CELL_COUNT);

                    while (chipManager.Chips[keyIndex].BonusType != E_BonusType.None)
                    {
                        keyIndex = Random.Range(1, Grid.CELL_COUNT);
                    }

                    chipManager.Chips[keyIndex].IsKey = true;

                    break;
                }
            }
        }

        chipManager.OpenChips();
        // The start cell is the player's from the start, so it is taken at once.
        grid.GetChip(userStartChipPos).Close();
    }

    /// <summary>
    /// Decides what follows a closed field, after the wait that lets the bonus coroutines started
    /// by Process finish. The checks run in a fixed order: time out, last color, step limit, then
    /// task completion; the first one that ends the quest stops the rest.
    /// </summary>
    IEnumerator EndStage(float wait)
    {
        // Pause stops the clock and blocks clicks during the wait; StartStage switches back to
        // Play only when the Play page is showing.
        gameState = E_GameState.Pause;

        chipManager.CloseChips();

        yield return new WaitForSeconds(wait);

        // This check comes after any negative bonus time from ReverseBonusTime has been applied
        // during the wait.
        if (player.Time <= 0)
        {
            player.Time = 0;

            StartCoroutine(Loss(E_LossType.TimeOver));
            yield break;
        }

        if (quest.Rules.ContainsKey(E_QuestRule.PressOneColorPerStage))
        {
            PressOneColorPerStageRule rule = (PressOneColorPerStageRule)quest.Rules[E_QuestRule.PressOneColorPerStage];
            rule.pressCount = 0;
        }

        if (quest.Rules.ContainsKey(E_QuestRule.EndStageLastColor))
        {
            EndStageLastColorRule rule = (EndStageLastColorRule)quest.Rules[E_QuestRule.EndStageLastColor];

            // player.ColorType is the last color pressed in the finished stage; it must equal the
            // rule's color.
            if (player.ColorType != rule.colorType)
            {
                StartCoroutine(Loss(E_LossType.EndStageLastColor));
                yield break;
            }
        }

        if (quest.Rules.ContainsKey(E_QuestRule.EndStageLessSteps))
        {
            if (player.Steps > stepsMax)
            {
                StartCoroutine(Loss(E_LossType.EndStageLessSteps));
                yield break;
            }
        }

        if (quest.Task.Task == E_QuestTask.CloseStages)
        {
            CloseStagesTask task = (CloseStagesTask)quest.Task;

            // Counts finished stages; for example, with stageLimit 3 the third closed field wins.
            task.stage++;

            if (task.stage >= task.stageLimit)
            {
                StartCoroutine(Win());
                yield break;
            }
        } else if (quest.Task.Task == E_QuestTask.CollectScore)
        {
            CollectScoreTask task = (CollectScoreTask)quest.Task;

            // Checked here as well as in Process, because AddBonusScore can raise the score after
            // the last step.
            if (player.Score >= task.scoreLimit)
            {
                StartCoroutine(Win());
                yield break;
            }
        }

        // StartStage suspends at its first yield, so endStageEvent fires before the next board is
        // dealt.
        StartCoroutine(StartStage(0));

        if (endStageEvent != null) endStageEvent.Invoke();
    }

    public void OnClickColorButton(E_ColorType colorType)
    {
        // Picking the color already held does nothing and costs no step.
        if(gameState == E_GameState.Play && player.ColorType != colorType)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

            // Only the current color's button is closed, so the player cannot pick it twice in a
            // row.
            colorButtonManager.OpenColorButtons();
            colorButtonManager.CloseColorButton(colorType);

            player.ColorType = colorType;

            Process();
        }
    }

    /// <summary>
    /// One player step: it takes the cells the grid finds for the chosen color, fires the first
    /// bonus among them, scores the gain, charges time beyond the step limit, then checks the rules
    /// and the task. When the field is full it queues the stage-end sequence.
    /// </summary>
    void Process()
    {
        if (gameState != E_GameState.Play) return;

        player.Steps++;

        findChipPos.Clear();
        bonusChipPos.Clear();

        foreach (Pos2 chipPos in userChipPos)
        {
            grid.FindAroundChipPos(chipPos, player.ColorType, ref userChipPos, ref findChipPos);
        }

        // Only the first bonus found is fired; break stops the loop at it.
        foreach (Pos2 chipPos in findChipPos)
        {
            if (grid.GetChip(chipPos).BonusType != E_BonusType.None)
            {
                ActivationBonus(chipPos);
                break;
            }
        }

        foreach (Pos2 chipPos in bonusChipPos)
        {
            if (!findChipPos.Contains(chipPos))
                findChipPos.Add(chipPos);
        }

        // From here on, userChipPos holds the region before this step followed by this step's
        // gains.
        userChipPos.AddRange(findChipPos);

        // The sound grows with the gain: 1 to 3 chips play close1, 4 to 6 play close2, and 7 or
        // more play close3.
        if (findChipPos.Count > 6)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close3AudioClip);
        } else if (findChipPos.Count > 3)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close2AudioClip);
        } else if (findChipPos.Count > 0) {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.close1AudioClip);
        }

        foreach (Pos2 chipPos in userChipPos)
        {
            ChipObject chip = grid.GetChip(chipPos);

            if (!chip.IsClose) chip.Close();
            // Taking a mined chip disarms it, so its countdown below no longer runs.
            if (chip.IsMine) chip.IsMine = false;
        }

        if(findChipPos.Count >= 15)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Bomber);
        }

        if (findChipPos.Count >= 20)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Firestarter);
        }

        // Ten points per chip taken: a step that takes 5 chips gives +50. When score > 0,
        // findChipPos is not empty, so the popup's last-index read is always valid.
        int score = 10 * findChipPos.Count;
        if(score > 0)
        {
            player.Score += score;
            questInterface.ShowPopUpDigit(grid.GetCellPosition(findChipPos[findChipPos.Count - 1]), "+" + score.ToString());
        }

        // Every step beyond the limit costs Settings.TIME_MINUS. If the clock reaches 0, Update
        // starts the time-out loss, because the state is still Play.
        if (player.Steps > stepsMax)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.overStepsAudioClip);

            player.Time -= Settings.TIME_MINUS;
            questInterface.ShowPopUpDigit(new Vector3(0, 346, 0), "-" + Settings.TIME_MINUS + LocalizationManager.Instance.sec, UiPopUpText.redColor);
        }

        if (quest.Rules.ContainsKey(E_QuestRule.PressOneColorPerStage))
        {
            PressOneColorPerStageRule rule = (PressOneColorPerStageRule)quest.Rules[E_QuestRule.PressOneColorPerStage];
            // Pressing the rule's color a second time in one stage loses, because EndStage sets
            // the count back to 0 only between stages.
            if (player.ColorType == rule.colorType) rule.pressCount++;

            if (rule.pressCount > 1)
            {
                StartCoroutine(Loss(E_LossType.PressOneColorPerStage));
                return;
            }
        }

        if (quest.Rules.ContainsKey(E_QuestRule.ReverseChips))
        {
            ReverseChipsRule rule = (ReverseChipsRule)quest.Rules[E_QuestRule.ReverseChips];

            if (!rule.isReverse)
            {
                // This difference is the region size before this step. With 30 chips before and 5
                // taken now, 30 is not over 32, so nothing is reversed yet.
                if (userChipPos.Count - findChipPos.Count > 32)
                {
                    rule.isReverse = true;

                    for (int i = 0; i < 5; i++)
                    {
                        // The draw starts at 1, so the start cell at entry 0 is never reopened,
                        // and chips taken in this step are skipped. Five chips are handed back.
                        Pos2 chipPos = userChipPos[Random.Range(1, userChipPos.Count)];

                        while (findChipPos.Contains(chipPos))
                        {
                            chipPos = userChipPos[Random.Range(1, userChipPos.Count)];
                        }

                        userChipPos.Remove(chipPos);

                        ChipObject chip = grid.GetChip(chipPos);

                        chip.ColorType = (E_ColorType)Random.Range(0, chipColorMax);
                        chip.BonusType = E_BonusType.None;
                        chip.IsKey = false;
                        chip.IsMine = false;

                        // A reopened chip never has the color the player currently holds.
                        while (chip.ColorType == player.ColorType)
                        {
                            chip.ColorType = (E_ColorType)Random.Range(0, chipColorMax);
                        }

                        chip.Open();
                    }
                }
            }
        }

        if (quest.Rules.ContainsKey(E_QuestRule.AddChipMine))
        {
            for (int i = 1; i < chipManager.Chips.Length; i++)
            {
                if (chipManager.Chips[i].IsMine)
                {
                    // Each step counts every live mine down by one; a mine that reaches 0 sets off
                    // every chip and the quest is lost.
                    chipManager.Chips[i].MineTimer--;

                    if (chipManager.Chips[i].MineTimer <= 0)
                    {
                        AudioManager.Instance.PlaySound(AudioCollection.Instance.mineOverAudioClip);

                        chipManager.Chips[i].IsMine = false;

                        foreach (ChipObject chip in chipManager.Chips)
                        {
                            chip.ActivateMine();
                        }

                        StartCoroutine(Loss(E_LossType.ChipMine));
                        return;
                    }
                }
            }
        }

        if (quest.Task.Task == E_QuestTask.CloseChipsChain)
        {
            CloseChipsChainTask task = (CloseChipsChainTask)quest.Task;

            // Consecutive steps that each take at least chipMin chips build the chain, and a
            // shorter step resets it to 0. Nothing here resets the chain between stages.
            if (findChipPos.Count >= task.chipMin)
            {
                task.chain++;

                if (task.chain >= task.chainLimit)
                {
                    StartCoroutine(Win());
                    return;
                }
            } else
            {
                task.chain = 0;
            }
        } else if (quest.Task.Task == E_QuestTask.CloseChipsColor)
        {
            CloseChipsColorTask task = (CloseChipsColorTask)quest.Task;

            foreach (Pos2 chipPos in findChipPos)
            {
                if (grid.GetChip(chipPos).ColorType == task.colorType)
                {
                    task.chip++;
                }
            }

            if (task.chip >= task.chipLimit)
            {
                StartCoroutine(Win());
                return;
            }
        } else if (quest.Task.Task == E_QuestTask.CollectKeys)
        {
            CollectKeysTask task = (CollectKeysTask)quest.Task;

            foreach (Pos2 chipPos in findChipPos)
            {
                if (grid.GetChip(chipPos).IsKey)
                {
                    AudioManager.Instance.PlaySound(AudioCollection.Instance.keyAudioClip);

                    questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.keyFound);

                    task.keys++;
                }
            }

            // The task needs one key per entry in stageIndexs, and GenerationBoard places at most
            // one key per listed stage.
            if (task.keys >= task.stageIndexs.Length)
            {
                StartCoroutine(Win());
                return;
            }
        } else if (quest.Task.Task == E_QuestTask.CollectScore)
        {
            CollectScoreTask task = (CollectScoreTask)quest.Task;

            if (player.Score >= task.scoreLimit)
            {
                StartCoroutine(Win());
                return;
            }
        }

        if (userChipPos.Count == chipManager.Chips.Length)
        {
            // Stage-end timeline: the alert at 0.5 s, bonus score at 1.7 s if steps ≤ stepsMax,
            // and bonus time after another 1.2 s if steps < stepsMax; EndStage comes 0.5 s after
            // the last of these. With 18 of 21 steps, the alert is at 0.5, score at 1.7, time at
            // 2.9 and EndStage at 3.4.
            float wait = 0.5f;

            StartCoroutine(AlertClosedField(wait));

            if(player.Steps <= stepsMax)
            {
                wait += 1.2f;

                StartCoroutine(AddBonusScore(Settings.BONUS_SCORE, wait));
            }

            if (player.Steps < stepsMax && timePluse != 0)
            {
                wait += 1.2f;

                // Bonus time is timePluse for each unused step, so 3 unused steps give 3 ×
                // timePluse, which is negative under ReverseBonusTime. Using exactly stepsMax
                // steps gets the score bonus but no time bonus.
                StartCoroutine(AddBonusTime(timePluse * (stepsMax - player.Steps), (stepsMax - player.Steps), wait));
            }

            wait += 0.5f;

            // Raised before the next board is dealt, so CollectKeys compares the new stage index.
            player.Stage++;

            // Lifetime counters stored on Player for steps ≤ 17, steps ≤ 21 and exactly 21 steps;
            // the in-a-row counter for the current attempt is reset by any stage that takes more
            // than 17 steps.
            if (player.Steps <= 17)
            {
                Player.Stage17StepsOrLessCount++;
            }

            if (player.Steps <= 21)
            {
                Player.Stage21StepsOrLessCount++;
            }

            if(player.Steps == 21)
            {
                Player.StageEqual21StepsCount++;
            }

            if (player.Steps <= 17)
            {
                player.Stage17StepsOrLessInRowCount++;
            }
            else
            {
                player.Stage17StepsOrLessInRowCount = 0;
            }

            if (Player.Stage21StepsOrLessCount >= 100)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Disciple);
            }

            if (Player.Stage21StepsOrLessCount >= 500)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Grandmaster);
            }

            if (player.Stage17StepsOrLessInRowCount >= 5)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Explorer);
            }

            if(Player.Stage17StepsOrLessCount >= 50)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Pathfinder);
            }

            if (Player.StageEqual21StepsCount >= 50)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Jeweller);
            }

            if (Player.StageEqual21StepsCount >= 100)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Hawkeye);
            }

            if (Player.StageEqual21StepsCount >= 250)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Sniper);
            }

            if (player.Stage >= 15)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Plowman);
            }

            if(player.Stage >= 25)
            {
                AchievementManager.Instance.Complete(E_AchievementID.DraftHorse);
            }

            // TimeLeft is the time spent on this stage, so these fire for a field closed within
            // 15, 10 or 8 seconds.
            if(player.TimeLeft <= 15)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Hound);
            }

            if(player.TimeLeft <= 10)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Rabbit);
            }

            if(player.TimeLeft <= 8)
            {
                AchievementManager.Instance.Complete(E_AchievementID.Flash);
            }

            StartCoroutine(EndStage(wait));
        }
    }

    IEnumerator AlertClosedField(float wait)
    {
        yield return new WaitForSeconds(wait);

        AudioManager.Instance.PlaySound(AudioCollection.Instance.stageEndAudioClip);

        // Under ReverseBonusTime the plain message is always shown. Otherwise 18 or more steps
        // show it, 13 to 17 show excellent and 12 or fewer show ingenious.
        if (quest.Rules.ContainsKey(E_QuestRule.ReverseBonusTime))
        {
            questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.closedField);
        }
        else if (player.Steps > 17)
        {
            questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.closedField);
        }
        else if (player.Steps > 12)
        {
            questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.excellent);
        }
        else
        {
            questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.ingenious);
        }
    }

    IEnumerator AddBonusScore(int score, float wait)
    {
        yield return new WaitForSeconds(wait);

        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsScoreAudioClip);

        player.Score += score;

        questInterface.ShowPopUpText(Grid.CENTER_POSITION, LocalizationManager.Instance.addBonusPoints, "+" + score);
    }

    IEnumerator AddBonusTime(float time, int step, float wait)
    {
        yield return new WaitForSeconds(wait);

        // time is negative under ReverseBonusTime, and then the red popup below is shown instead
        // of the bonus effect.
        player.Time += time;

        if (time > 0)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsTimeAudioClip);

            CreateLineRain(new Vector3(-260, 343), new Vector3(260, 343));

            questInterface.ShowPopUpText(Grid.CENTER_POSITION, string.Format(LocalizationManager.Instance.addTime, step), "+" + time + " " + LocalizationManager.Instance.seconds);
        } else
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.overStepsAudioClip);

            questInterface.ShowPopUpText(Grid.CENTER_POSITION, string.Format(LocalizationManager.Instance.addTime, step), time + " " + LocalizationManager.Instance.seconds, UiPopUpText.redColor);
        }

        // Timebreaker fires when the clock ends up above the attempt's maximum, including a
        // maximum raised by the time boost.
        if(player.Time > timeMax)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Timebreaker);
        }

        if(time >= 15)
        {
            AchievementManager.Instance.Complete(E_AchievementID.Overclocker);
        }

        if(time >= 25) {
            AchievementManager.Instance.Complete(E_AchievementID.Chronos);
        }
    }

    /// <summary>
    /// Applies the effect of the bonus chip at bonusPos. Cells it hits go to bonusChipPos, chips
    /// around them that match the bonus chip's color join findChipPos, and the hit chips close with
    /// an effect.
    /// </summary>
    void ActivationBonus(Pos2 bonusPos)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.bounsAudioClip);

        ChipObject chip = grid.GetChip(bonusPos);

        switch (grid.GetChip(bonusPos).BonusType)
        {
            case E_BonusType.Bomb:
                // The bomb's reach is searched around every owned cell and every cell found in
                // this step, and only then are the matching chips around the hit cells taken.
                foreach(Pos2 chipPos in userChipPos)
                {
                    grid.FindBonusBombChipPos(chipPos, ref findChipPos, ref bonusChipPos);
                }

                foreach(Pos2 chipPos in findChipPos)
                {
                    grid.FindBonusBombChipPos(chipPos, ref findChipPos, ref bonusChipPos);
                }

                foreach (Pos2 chipPos in bonusChipPos)
                {
                    grid.FindAroundChipPos(chipPos, chip.ColorType, ref userChipPos, ref findChipPos);
                }

                foreach (Pos2 chipPos in bonusChipPos)
                {
                    grid.GetChip(chipPos).CloseWithBonus();
                }
                break;
            case E_BonusType.Firework:
                List<E_ColorType> colorTypes = new List<E_ColorType>();

                // Collects the distinct colors of open chips that differ from the bonus chip's
                // color and were not taken in this step; one of them is drawn at random below.
                foreach(ChipObject chipObject in chipManager.Chips)
                {
                    if (chipObject.IsClose || chipObject.ColorType == chip.ColorType || colorTypes.Contains(chipObject.ColorType) || findChipPos.Contains(chipObject.Pos)) continue;

                    colorTypes.Add(chipObject.ColorType);
                }

                // With no other color on the open board, nothing is recolored; the bonus still
                // fires below.
                if (colorTypes.Count == 0) break;

                E_ColorType newColorType = colorTypes[Random.Range(0, colorTypes.Count)];

                // Every open chip of the bonus chip's color that was not taken in this step
                // changes to the drawn color, each with a line effect from the bonus cell.
                foreach (ChipObject chipObject in chipManager.Chips)
                {
                    if (chipObject.IsClose || chipObject.ColorType != chip.ColorType || findChipPos.Contains(chipObject.Pos)) continue;

                    CreateLineRain(grid.GetCellPosition(bonusPos), chipObject.transform.position);

                    chipObject.ReplaceColorType(newColorType);
                }
                break;
            case E_BonusType.LineHort:
                // The effect spans columns 0 to 7 of the bonus row; the column case below spans
                // rows 0 to 7.
                CreateLineRain(grid.GetCellPosition(0, bonusPos.y), grid.GetCellPosition(7, bonusPos.y));

                grid.FindBonusLineHortChipPos(bonusPos, ref findChipPos, ref bonusChipPos);

                foreach (Pos2 chipPos in bonusChipPos)
                {
                    grid.FindAroundChipPos(chipPos, chip.ColorType, ref userChipPos, ref findChipPos);
                }

                // Each hit chip closes 0.05 s after the one before it, so the fifth closes at 0.25
                // s and the row animates in sequence.
                float rowWait = 0;
                foreach (Pos2 chipPos in bonusChipPos)
                {
                    rowWait += 0.05f;
                    grid.GetChip(chipPos).CloseWithBonus(rowWait);
                }

                break;
            case E_BonusType.LineVert:
                CreateLineRain(grid.GetCellPosition(bonusPos.x, 0), grid.GetCellPosition(bonusPos.x, 7));

                grid.FindBonusLineVertChipPos(bonusPos, ref findChipPos, ref bonusChipPos);

                foreach (Pos2 chipPos in bonusChipPos)
                {
                    grid.FindAroundChipPos(chipPos, chip.ColorType, ref userChipPos, ref findChipPos);
                }

                float columnWait = 0;
                foreach (Pos2 chipPos in bonusChipPos)
                {
                    columnWait += 0.05f;
                    grid.GetChip(chipPos).CloseWithBonus(columnWait);
                }
                break;
        }

        chip.ActivateBonus();
    }

    void CreateLineRain(Vector3 from, Vector3 to)
    {
        Vector3 scale = Vector3.one;
        // Length scale: the distance plus 64, divided by 850. A distance of 786 gives scale 1.
        scale.x = scale.y = (Vector3.Distance(from, to) + 64f) / 850f;

        Vector3 angle = Vector3.zero;
        // Vector3.Angle is unsigned (0 to 180), so the sign is set by hand when the target lies
        // below the start.
        angle.z = Vector3.Angle(Vector3.right, to - from);
        if (to.y < from.y) angle.z *= -1;

        GameObject lineRainGameObject = TrashMan.spawn(lineRainPrefab);
        // The effect is centered halfway between the two points, so its scaled length covers both
        // ends.
        lineRainGameObject.transform.localPosition = Vector3.Lerp(from, to, 0.5f);
        lineRainGameObject.transform.localScale = scale;
        lineRainGameObject.transform.Rotate(angle);
    }
}
