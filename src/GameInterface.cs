/*
 * Switches between the play, pause and game-over screens through GamePage, keeps the score, steps
 * and time display in step with GameControl's current player, and turns button clicks into calls
 * on GameControl or scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInterface : MonoBehaviour
{
    [SerializeField]
    private GameObject gamePlayPage;
    [SerializeField]
    private GamePauseWindow gamePauseWindow;
    [SerializeField]
    private GameEndWindow gameEndWindow;

    [SerializeField]
    private Text scoreLabelText;
    [SerializeField]
    private Text stepsLabelText;

    [SerializeField]
    private Text stepsText;
    [SerializeField]
    private UiScore uiScore;
    [SerializeField]
    private UiTimeLine uiTimeLine;

    [SerializeField]
    private GameObject popUpTextPrefab;
    [SerializeField]
    private GameObject popUpDigitPrefab;

    private GameControl gameControl;
    private E_GamePage gamePage = E_GamePage.None;

    public E_GamePage GamePage
    {
        get
        {
            return gamePage;
        }

        set
        {
            // Setting the same page again does nothing, so its windows are not shown twice.
            if (gamePage == value)
            {
                return;
            }

            gamePage = value;
            // The play page stays active under both windows.
            gamePlayPage.SetActive(true);

            switch (gamePage)
            {
                case E_GamePage.GamePlay:
                    {
                        gamePauseWindow.Hide();
                        gameEndWindow.Hide();
                    }
                    break;

                case E_GamePage.GamePause:
                    {
                        gamePauseWindow.Show(gameControl.currPlayer.Score, UserProfile.Instance.BestScore);
                        gameEndWindow.Hide();
                    }
                    break;

                case E_GamePage.GameOver:
                    {
                        gamePauseWindow.Hide();
                        gameEndWindow.Show(gameControl.currPlayer.Score);
                    }
                    break;
            }
        }
    }

    private void Awake()
    {
        gameControl = gameObject.GetComponent<GameControl>();
        scoreLabelText.text = LocalizationManager.Instance.score;
        stepsLabelText.text = LocalizationManager.Instance.steps;
    }

    private void Start()
    {
        GamePage = E_GamePage.GamePlay;
    }

    private void Update()
    {
        // The HUD and the Escape key work only on the play page.
        if (gamePage == E_GamePage.GamePlay)
        {
            // Пауза по кнопке Esc
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickPauseButton();
            }

            uiTimeLine.SetTime(gameControl.currPlayer.Time, Settings.TIME_MAX);
            uiScore.SetScore(gameControl.currPlayer.Score);
            // Shows the steps as used over allowed, for example "5/" followed by STEPS_MAX.
            stepsText.text = gameControl.currPlayer.Steps.ToString() + "/" + Settings.STEPS_MAX.ToString();
        }
    }

    public void GameOver()
    {
        GamePage = E_GamePage.GameOver;
    }

    public void ShowPopUpText(Vector3 position, string text, string topText = null, Color? color = null, Color? topColor = null)
    {
        // Empty or null text spawns no pop-up.
        if (!string.IsNullOrEmpty(text))
        {
            GameObject popUpObject = TrashMan.spawn(popUpTextPrefab);
            popUpObject.GetComponent<UiPopUpText>().Show(position, gamePlayPage.transform, text, topText, color, topColor);
        }
    }

    public void ShowPopUpDigit(Vector3 position, string text, Color? color = null)
    {
        if (!string.IsNullOrEmpty(text))
        {
            GameObject popUpObject = TrashMan.spawn(popUpDigitPrefab);
            popUpObject.GetComponent<UiPopUpDigit>().Show(position, gamePlayPage.transform, text, color);
        }
    }

    public void OnClickRestartButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The page is set to GamePlay before Restart so that StartStage finds it there when its
        // wait ends and returns the state to Play.
        GamePage = E_GamePage.GamePlay;
        gameControl.Restart();
    }

    public void OnClickResumeButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        GamePage = E_GamePage.GamePlay;
        gameControl.Resume();
    }

    public void OnClickMenuButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        SceneControl.Instance.LoadScene(E_SceneID.Menu);
    }

    public void OnClickLiderboardButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        MenuControl.targetMenuPage = E_MenuPage.Leaderboard;
        SceneControl.Instance.LoadScene(E_SceneID.Menu);
    }

    public void OnClickPauseButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);
        // The pause window opens, and then Pause stops the clock and saves the game.
        GamePage = E_GamePage.GamePause;
        gameControl.Pause();
    }
}
