/*
 * Shows a message popup with an optional action button. Show stores the callback and shows the
 * button only when a callback is given. It then resets the popup and replays its appear animation.
 * A button click hands the stored callback to SaveCalls.Call.
 */
using UnityEngine;

public class FriendHelpInfoPopup : MonoBehaviour
{
    public UILabel messageLabel;
    public GameObject actionButton;
    public UILabel buttonLabel;
    public Animation appearAnimation;
    public UIWidget tintWidget;

    private System.Action m_OnButtonClick;

    public void Show(string message, System.Action onClickAction, string buttonText = null)
    {
        messageLabel.text = message;
        m_OnButtonClick = onClickAction;
        if (m_OnButtonClick != null)
        {
            actionButton.SetActive(true);
            buttonLabel.text = buttonText;
        }
        else
        {
            actionButton.SetActive(false);
        }

        // Reset stops the animation, clears the tint and deactivates the popup, so each Show
        // replays from a clean state.
        Reset();
        gameObject.SetActive(true);
        appearAnimation.Play();
    }

    public void Reset()
    {
        appearAnimation.Stop();
        tintWidget.alpha = 0f;
        gameObject.SetActive(false);
    }

    public void OnActionButtonClick()
    {
        SaveCalls.Call(m_OnButtonClick);
    }

    void OnAnimationComplete()
    {
        gameObject.SetActive(false);
    }
}
