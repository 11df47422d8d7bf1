/*
 * Draws the tutorial HUD from TutorialControl's player every frame and spawns pooled pop-up text
 * and digits on the gameplay page. The score and steps labels are localized once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialInterface : MonoBehaviour
{
    [SerializeField]
    private GameObject gamePlayPage;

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

    private TutorialControl tutorialControl;


    void Awake()
    {
        // TutorialControl must sit on the same GameObject; Update reads its currPlayer every
        // frame.
        tutorialControl = gameObject.GetComponent<TutorialControl>();

        scoreLabelText.text = LocalizationManager.Instance.score;
        stepsLabelText.text = LocalizationManager.Instance.steps;
    }

    void Start()
    {
    }

    void Update()
    {
        uiTimeLine.SetTime(tutorialControl.currPlayer.Time, Settings.TIME_MAX);

        uiScore.SetScore(tutorialControl.currPlayer.Score);
        // Steps show as used over Settings.STEPS_MAX, so 3 steps reads as 3 followed by a slash
        // and that maximum.
        stepsText.text = tutorialControl.currPlayer.Steps.ToString() + "/" + Settings.STEPS_MAX;
    }

    public void ShowPopUpText(Vector3 position, string text, string topText = null, Color? color = null, Color? topColor = null)
    {
        // Null or empty text spawns nothing; otherwise a pooled prefab is shown with
        // gamePlayPage's transform passed along.
        if(!string.IsNullOrEmpty(text))
        {
            GameObject popUpTextObj = TrashMan.spawn(popUpTextPrefab);
            popUpTextObj.GetComponent<UiPopUpText>().Show(position, gamePlayPage.transform, text, topText, color , topColor);
        }
    }

    /// <summary>
    /// Digit variant of the pop-up; Process calls it with strings such as +50.
    /// </summary>
    public void ShowPopUpDigit(Vector3 position, string text, Color? color = null)
    {
        if(!string.IsNullOrEmpty(text))
        {
            GameObject popUpDigitObj = TrashMan.spawn(popUpDigitPrefab);
            popUpDigitObj.GetComponent<UiPopUpDigit>().Show(position, gamePlayPage.transform, text, color);
        }
    }
}
