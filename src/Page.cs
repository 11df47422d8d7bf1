/*
 * Base for full-screen pages whose back button or Escape key plays the click sound and raises
 * clickBackButtonEvent; unlike Window, a page does not hide itself.
 */
using UnityEngine;

public abstract class Page : MonoBehaviour
{
    public delegate void ClickButtonDelegate();
    public event ClickButtonDelegate clickBackButtonEvent;

    protected void Update()
    {
        // Escape is ignored while the message or reward window is open, so the dialog, not the
        // page, handles back.
        if (Input.GetKeyDown(KeyCode.Escape) && !MessageWindow.Instance.IsActive && !RewardWindow.Instance.IsActive)
        {
            OnClickBackButton();
        }
    }

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnClickBackButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (clickBackButtonEvent != null)
        {
            clickBackButtonEvent();
        }
    }
}
