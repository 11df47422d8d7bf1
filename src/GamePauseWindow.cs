/*
 * Fills the pause window's localised labels with the current and best scores, then shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePauseWindow : Window
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text scoreLabelText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text bestScoreLabelText;
    [SerializeField]
    private Text bestScoreText;

    public void Show(int score, int bestScore)
    {
        titleText.text = LocalizationManager.Instance.pause;
        scoreLabelText.text = LocalizationManager.Instance.score;
        bestScoreLabelText.text = LocalizationManager.Instance.bestScore;
        scoreText.text = score.ToString();
        bestScoreText.text = bestScore.ToString();

        Show();
    }
}
