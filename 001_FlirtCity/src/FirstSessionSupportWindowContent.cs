/*
 * Runs a support message form. UpdateContent sets the localized description and hides the error,
 * SendToSupport checks the input and sends it, and OnMessageSent resets the form once
 * SupportManager reports the send.
 */
using UnityEngine;

public class FirstSessionSupportWindowContent : MonoBehaviour {
	const string DEF_DESC_LOC_TAG = "ET_SUPPORT_DESCRIPTION";

	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public BoxCollider inputCollider;
	public UIInput messageInput;
	public UISprite messageBack;
	public UILabel errorLabel;
	public UIWidget sendButton;
	public UIInput emailInput;
	public BoxCollider emailInputCollider;
	public UIWidget emailBack;

	#region Content
	public void UpdateContent(string descriptionLocTag) {
		if (descriptionLocTag == null) {
			descriptionLocTag = DEF_DESC_LOC_TAG;
		}

		errorLabel.gameObject.SetActive(false);
		descriptionLabel.text = FCLocalization.instance.GetStr(descriptionLocTag);
	}

	public void SendToSupport() {
		// Empty text, or text still equal to the placeholder, counts as no message, so the error
		// is shown instead of sending.
		if (messageInput.value == null || messageInput.value == string.Empty || messageInput.value == messageInput.defaultText) {
			errorLabel.gameObject.SetActive(true);
		}else {
			// The handler is subscribed before sending, and OnMessageSent removes itself, so each
			// send triggers one reset.
			SupportManager.instance.OnMessageSent += OnMessageSent;
			errorLabel.gameObject.SetActive(false);
			Debug.Log("Sending message: " + messageInput.value);
			SupportManager.instance.SendMessage(SupportManager.instance.GetTopics()[0], messageInput.value, GetEmailText());
		}
	}
	#endregion

	#region Utils
	private string GetEmailText() {
		// An email field that is hidden, or still shows its placeholder, gives null.
		if (emailInput.gameObject.activeSelf && emailInput.value != emailInput.defaultText) {
			return emailInput.value;
		}else {
			return null;
		}
	}
	#endregion

	#region Callbacks
	void OnMessageSent() {
		SupportManager.instance.OnMessageSent -= OnMessageSent;
		messageInput.value = string.Empty;
		emailInput.value = emailInput.defaultText;
		messageInput.Submit();
	}
	#endregion
}
