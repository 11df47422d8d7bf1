/*
 * Drives the quest scene's UI from the QuestControl component on the same GameObject. The
 * QuestPage setter hides every window and shows the one for the chosen page. While the page is
 * Play, Update refreshes the score, time line and step texts every frame, and SetTitle sets the
 * score label for the current quest's task kind. Button handlers play a click sound, then change
 * the page, call QuestControl or load the menu scene. Anything that reads CurrQuest, including the
 * setter and Update, needs a current quest in place before the page leaves None.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestInterface : MonoBehaviour
{
    [SerializeField] private GameObject questPlayPage = null;
    [SerializeField] private QuestTaskWindow questTaskWindow = null;
    [SerializeField] private QuestPauseWindow questPauseWindow = null;
    [SerializeField] private BoostSelectWindow boostSelectWindow = null;
    [SerializeField] private QuestWinWindow questWinWindow = null;
    [SerializeField] private QuestLossWindow questLossWindow = null;
    [SerializeField] private Text scoreLabelText = null;
    [SerializeField] private Text stepsLabelText = null;
    [SerializeField] private Text scoreText = null;
    [SerializeField] private Text stepsText = null;
    [SerializeField] private UiScore uiScore = null;
    [SerializeField] private UiQuestTimeLine uiTimeLine = null;
    [SerializeField] private GameObject popUpTextPrefab;
    [SerializeField] private GameObject popUpDigitPrefab;

    /// <summary>
    /// Fetched in Awake from the same GameObject; every other method reads the quest and player
    /// through it.
    /// </summary>
    private QuestControl questControl;
    /// <summary>
    /// Starts as None, so Update does nothing and the first assignment of any other page always
    /// runs the setter body.
    /// </summary>
    private E_QuestPage questPage = E_QuestPage.None;


    void Awake()
    {
        questControl = gameObject.GetComponent<QuestControl>();

        // Default label and zero score until SetTitle swaps in the label for the quest's task
        // kind.
        scoreLabelText.text = LocalizationManager.Instance.score;
        scoreText.text = "0";
        stepsLabelText.text = LocalizationManager.Instance.steps;
    }

    void Update()
    {
        // Only the Play page refreshes, so values shown behind the pause, win or loss windows stay
        // frozen.
        if (questPage == E_QuestPage.Play)
        {
            // Escape goes through OnClickPauseButton, so it is ignored in tutorials just like the
            // button.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnClickPauseButton();

            // Counted tasks cast Task to its concrete class and show progress as "current/limit",
            // for example stage 3 with stageLimit 10 gives "3/10"; the cast throws if the reported
            // kind does not match the object's class. Other task kinds show the player's numeric
            // score through uiScore instead.
            switch (questControl.CurrQuest.Task.Task)
            {
                case E_QuestTask.CloseStages:
                    CloseStagesTask closeStagesTask = (CloseStagesTask)questControl.CurrQuest.Task;
                    scoreText.text = closeStagesTask.stage + "/" + closeStagesTask.stageLimit;
                    break;
                case E_QuestTask.CloseChipsChain:
                    CloseChipsChainTask closeChipsChainTask = (CloseChipsChainTask)questControl.CurrQuest.Task;
                    scoreText.text = closeChipsChainTask.chain + "/" + closeChipsChainTask.chainLimit;
                    break;
                case E_QuestTask.CloseChipsColor:
                    CloseChipsColorTask closeChipsColorTask = (CloseChipsColorTask)questControl.CurrQuest.Task;
                    scoreText.text = closeChipsColorTask.chip + "/" + closeChipsColorTask.chipLimit;
                    break;
                case E_QuestTask.CollectKeys:
                    CollectKeysTask collectKeysTask = (CollectKeysTask)questControl.CurrQuest.Task;
                    // The key limit is the number of stageIndexs entries, so 1 key with 4 entries
                    // shows "1/4".
                    scoreText.text = collectKeysTask.keys + "/" + collectKeysTask.stageIndexs.Length;
                    break;
                default:
                    uiScore.SetScore(questControl.CurrPlayer.Score);
                    break;
            }

            uiTimeLine.SetTime(questControl.CurrPlayer.Time, questControl.CurrQuest.TimeStar3, questControl.CurrQuest.TimeStar2, questControl.TimeMax);

            // For example, 12 steps with StepsMax 30 shows "12/30".
            stepsText.text = questControl.CurrPlayer.Steps + "/" + questControl.StepsMax;
        }
    }


    public E_QuestPage QuestPage
    {
        get { return questPage; }
        set
        {
            // Assigning the current page again returns early, so open windows are not hidden and
            // re-shown.
            if (questPage == value)
                return;

            questPage = value;

            // The play page stays active and all five windows are hidden first, so at most one
            // window is visible afterwards. None and Play show no window, and Play only redraws
            // the time line separators.
            questPlayPage.SetActive(true);
            questTaskWindow.Hide();
            questPauseWindow.Hide();
            boostSelectWindow.Hide();
            questWinWindow.Hide();
            questLossWindow.Hide();
            switch (questPage)
            {
                case E_QuestPage.Play:
                    uiTimeLine.UpdateSeparator(questControl.CurrQuest.TimeStar3, questControl.CurrQuest.TimeStar2, questControl.TimeMax);
                    break;
                case E_QuestPage.Task:
                    questTaskWindow.Show(questControl.CurrQuest);
                    break;
                case E_QuestPage.Pause:
                    questPauseWindow.Show(questControl.CurrQuest);
                    break;
                case E_QuestPage.BoostSelect:
                    // OnSelectBoost is the callback, so picking a boost returns the page to Play.
                    boostSelectWindow.Show(OnSelectBoost);
                    break;
                case E_QuestPage.Win:
                    questWinWindow.Show(questControl.CurrQuest, questControl.CurrPlayer.Time);
                    break;
                case E_QuestPage.Loss:
                    questLossWindow.Show(questControl.CurrQuest);
                    break;
            }
        }
    }

    public void SetTitle()
    {
        // Resets the step counter to zero against the quest's step limit, for example "0/30".
        stepsText.text = "0/" + questControl.CurrQuest.Steps;
        switch (questControl.CurrQuest.Task.Task)
        {
            case E_QuestTask.CloseStages:
                // Counted tasks disable the uiScore component and write progress straight into
                // scoreText; only the default case enables it and passes the score.
                uiScore.enabled = false;
                scoreLabelText.text = LocalizationManager.Instance.stages;
                CloseStagesTask closeStagesTask = (CloseStagesTask)questControl.CurrQuest.Task;
                scoreText.text = closeStagesTask.stage + "/" + closeStagesTask.stageLimit;
                break;
            case E_QuestTask.CloseChipsChain:
                uiScore.enabled = false;
                scoreLabelText.text = LocalizationManager.Instance.chain;
                CloseChipsChainTask closeChipsChainTask = (CloseChipsChainTask)questControl.CurrQuest.Task;
                scoreText.text = closeChipsChainTask.chain + "/" + closeChipsChainTask.chainLimit;
                break;
            case E_QuestTask.CloseChipsColor:
                uiScore.enabled = false;
                scoreLabelText.text = LocalizationManager.Instance.stones;
                CloseChipsColorTask closeChipsColorTask = (CloseChipsColorTask)questControl.CurrQuest.Task;
                scoreText.text = closeChipsColorTask.chip + "/" + closeChipsColorTask.chipLimit;
                break;
            case E_QuestTask.CollectKeys:
                uiScore.enabled = false;
                scoreLabelText.text = LocalizationManager.Instance.keys;
                CollectKeysTask collectKeysTask = (CollectKeysTask)questControl.CurrQuest.Task;
                scoreText.text = collectKeysTask.keys + "/" + collectKeysTask.stageIndexs.Length;
                break;
            default:
                uiScore.enabled = true;
                scoreLabelText.text = LocalizationManager.Instance.score;
                uiScore.SetScore(questControl.CurrPlayer.Score);
                break;
        }
    }

    public void ShowPopUpText(Vector3 position, string text, string topText = null, Color? color = null, Color? topColor = null)
    {
        // A null or empty text spawns nothing.
        if (!string.IsNullOrEmpty(text))
        {
            // The instance comes from TrashMan.spawn and is shown under the play page's transform
            // at the given position.
            GameObject instance = TrashMan.spawn(popUpTextPrefab);
            UiPopUpText popUp = instance.GetComponent<UiPopUpText>();
            popUp.Show(position, questPlayPage.transform, text, topText, color, topColor);
        }
    }

    public void ShowPopUpDigit(Vector3 position, string text, Color? color = null)
    {
        if (!string.IsNullOrEmpty(text))
        {
            GameObject instance = TrashMan.spawn(popUpDigitPrefab);
            UiPopUpDigit popUp = instance.GetComponent<UiPopUpDigit>();
            popUp.Show(position, questPlayPage.transform, text, color);
        }
    }


    public BoostSelectWindow GetBoostSelectPage()
    {
        return boostSelectWindow;
    }

    /// <summary>
    /// The page switches to Play first, hiding the boost window, and only then is the chosen boost
    /// applied.
    /// </summary>
    public void OnSelectBoost(E_BoostType boostType)
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        QuestPage = E_QuestPage.Play;
        questControl.SetBoost(boostType);
    }

    public void OnClickTaskNextButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The task window leads to boost selection, giving the flow Task, BoostSelect, then Play.
        QuestPage = E_QuestPage.BoostSelect;
    }

    public void OnClickRestartButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The restart only happens if the message is confirmed; the callback restarts the quest
        // and then closes the message window.
        MessageWindow.Instance.Show(LocalizationManager.Instance.wasteEnergyContinue, true, null, () =>
        {
            questControl.Restart();
            MessageWindow.Instance.Hide();
        });
    }

    public void OnClickResumeButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        QuestPage = E_QuestPage.Play;
        questControl.Resume();
    }

    public void OnClickMenuButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The static target page is set before the Menu scene loads, so the menu can open on the
        // quest page.
        MenuControl.targetMenuPage = E_MenuPage.Quest;
        SceneControl.Instance.LoadScene(E_SceneID.Menu);
    }

    public void OnClickPauseButton()
    {
        // In a tutorial the request is dropped entirely, with no sound, page change or pause.
        if (!questControl.IsTutorial)
        {
            AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
            // The pause window is shown before QuestControl is paused.
            QuestPage = E_QuestPage.Pause;
            questControl.Pause();
        }
    }

    public void OnClickStoreButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // Same as the menu button, but the target page is Store.
        MenuControl.targetMenuPage = E_MenuPage.Store;
        SceneControl.Instance.LoadScene(E_SceneID.Menu);
    }

}
