/*
 * Drives one star of a rating display. Show enables the star with its animator and overflow
 * object, the animation handlers play the sound picked by starIndex and end the effect, and Hide
 * turns it off.
 */
using UnityEngine;

public class StarControl : MonoBehaviour
{
    [SerializeField]
    private Animator
        animator;

    [SerializeField]
    private GameObject
        overflowGameObject;

    [SerializeField]
    private int
        starIndex;

    public void Show(float wait = 0.0f)
    {
        gameObject.SetActive(true);
        animator.enabled = true;
        overflowGameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        animator.enabled = false;
    }

    public void OnPlaySound()
    {
        // Indexes 0 to 2 pick the three star sounds; any other value plays nothing.
        switch (starIndex)
        {
            case 0: AudioManager.Instance.PlaySound(AudioCollection.Instance.star1AudioClip); break;
            case 1: AudioManager.Instance.PlaySound(AudioCollection.Instance.star2AudioClip); break;
            case 2: AudioManager.Instance.PlaySound(AudioCollection.Instance.star3AudioClip); break;
        }
    }

    public void OnEndAnimation()
    {
        // The star stays visible; only the animator and the overflow object stop.
        animator.enabled = false;
        overflowGameObject.SetActive(false);
    }
}
