using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shared message box in the main scene. The close button runs closeAction, or hides the
/// window when none is given; OK and cancel run only their own action, so their callers hide the
/// window themselves.
/// </summary>
public class MessageWindow : Window
{
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Button cancelButton;

    private Action closeAction;
    private Action okAction;
    private Action cancelAction;

    public static MessageWindow Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The OK and cancel buttons appear only when their action is given.
    /// </summary>
    public void Show(string message, bool isShowCloseButton = false, Action closeAction = null, Action okAction = null, Action cancelAction = null)
    {
        base.Show();

        messageText.text = message;

        this.closeAction = closeAction;
        this.okAction = okAction;
        this.cancelAction = cancelAction;

        closeButton.gameObject.SetActive(isShowCloseButton);
        okButton.gameObject.SetActive(okAction != null);
        cancelButton.gameObject.SetActive(cancelAction != null);
    }

    public void OnClickCloseButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (closeAction != null)
        {
            closeAction();
        }
        else
        {
            Hide();
        }
    }

    public void OnClickOkButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (okAction != null)
        {
            okAction();
        }
    }

    public void OnClickCancelButton()
    {
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        if (cancelAction != null)
        {
            cancelAction();
        }
    }
}
