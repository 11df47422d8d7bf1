/*
 * Animates the displayed score counting up toward the target score.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScore : MonoBehaviour
{
	private Text text;
	private int currScore = 0;
	private int prevScore = 0;

	private void Awake()
	{
		text = gameObject.GetComponent<Text>();
	}

	private void Update()
	{
		if(prevScore < currScore)
		{
			int difference = currScore - prevScore;

			// The step grows with the gap: a gap of 1500 at a deltaTime of 0.016 adds 32 per
			// frame.
			if(difference > 1000)
			{
				prevScore += (int)(2000.0f * Time.deltaTime);
			}
			else if(difference > 100)
			{
				prevScore += (int)(500.0f * Time.deltaTime);
			}
			else
			{
				// Max(1) guarantees progress when 100 times deltaTime truncates to 0.
				prevScore += Mathf.Max(1, (int)(100.0f * Time.deltaTime));
			}

			if(prevScore > currScore)
			{
				prevScore = currScore;
			}

			text.text = prevScore.ToString();
		}
	}

	public void SetScore(int score)
	{
		// A lower score is shown at once rather than counted down.
		if(score < currScore)
		{
			prevScore = score;
		}

		currScore = score;

		text.text = prevScore.ToString();
	}
}
