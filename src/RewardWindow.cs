/*
 * Reward popup that delays its reveal. Show sets the title, sprite and count while the image is
 * hidden and the animator is off. After half a second it plays the reward sound, reveals the image
 * and starts the ShowReward animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardWindow : Window
{
    [SerializeField]
    private Text     
        titleText;

    [SerializeField]
    private Image    
        rewardImage;

    [SerializeField]
    private Text     
        rewardText;

    [SerializeField]
    private Sprite[] 
        rewardSprites;

    [SerializeField]
    private Animator 
        rewardAnimator;

    private int showRewardHash = Animator.StringToHash("ShowReward");

    public static RewardWindow Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Show(E_RewardType rewardType, int rewardCount)
    {
        base.Show();

        titleText.text = LocalizationManager.Instance.received;

        rewardImage.gameObject.SetActive(false);
        // The enum value is used as the array index, so rewardSprites must list its sprites in
        // E_RewardType order.
        rewardImage.sprite = rewardSprites[(int)rewardType];

        rewardText.text = rewardCount.ToString();

        // Keeping the animator off stops it from driving the hidden image before the delayed
        // reveal.
        rewardAnimator.enabled = false;

        StartCoroutine(ShowReward(0.5f));
    }

    private IEnumerator ShowReward(float wait)
    {
        yield return new WaitForSeconds(wait);

        AudioManager.Instance.PlaySound(AudioCollection.Instance.rewardAudioClip);

        rewardImage.gameObject.SetActive(true);

        rewardAnimator.enabled = true;
        rewardAnimator.Play(showRewardHash);
    }
}
