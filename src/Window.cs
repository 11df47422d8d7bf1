/*
 * Base for animated popups. On first use it finds an Animator or adds one with the WindowAnimator
 * controller from Resources. Show activates the object and plays ShowWindow at the end of the
 * frame, and Hide plays HideWindow. The object is deactivated only in OnEndHideAnimation, so
 * IsActive stays true while the hide animation runs.
 */
using System.Collections;
using UnityEngine;

public abstract class Window : MonoBehaviour
{
    public delegate void ClickButtonDelegate();
    public event ClickButtonDelegate clickBackButtonEvent;

    private Animator animator;
    private int showWindowHash = Animator.StringToHash("ShowWindow");
    private int hideWindowHash = Animator.StringToHash("HideWindow");

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
    }

    private void AddAnimator()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            animator = gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("WindowAnimator");
        }

    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (animator == null)
        {
            AddAnimator();
        }

        // The coroutine must start after SetActive(true), because an inactive object cannot run
        // coroutines.
        StartCoroutine(ShowAimationEnumerator());
    }


    private IEnumerator ShowAimationEnumerator()
    {
        yield return new WaitForEndOfFrame();

        animator.enabled = true;
        animator.PlayInFixedTime(showWindowHash);
    }

    public virtual void Hide()
    {
        // An already hidden window is left alone rather than replaying the hide animation.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (animator == null)
        {
            AddAnimator();
        }
        animator.enabled = true;
        animator.PlayInFixedTime(hideWindowHash);
    }

    public virtual void OnClickBackButton()
    {        
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickBackButtonEvent != null)
        {
            clickBackButtonEvent();
        }

        // Back raises the event first, then starts hiding.
        Hide();
    }

    public virtual void OnEndShowAnimation()
    {
        // Disabling the animator after each animation stops it from driving the window's
        // properties.
        animator.enabled = false;
    }

    public virtual void OnEndHideAnimation()
    {
        animator.enabled = false;
        gameObject.SetActive(false);
    }

}
