/*
 * Fits the support form to a given window layout. UpdateContent first pins the form's widgets to
 * the positions in a SupportWindowAnchors, then fills the text through the base class. It then
 * registers RemoveAnchors with the EventDispatcher as a single call. RemoveAnchors clears the
 * anchor targets of the description, message background, title and error widgets.
 */
using UnityEngine;

public class SupportWindowContent : FirstSessionSupportWindowContent {
	#region View
	#region Content
	public void UpdateContent(SupportWindowAnchors anchors, string descriptionLocTag) {
		UpdateAnchors(anchors);
		UpdateContent(descriptionLocTag);

		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(RemoveAnchors, false);
	}
	#endregion

	#region Anchors
	private void UpdateAnchors(SupportWindowAnchors anchors) {
		SetDescriptionLabelAnchors(anchors);
		SetMessageBackAnchors(anchors);
		SetInputSize(anchors);
		SetLabelsAnchors(anchors);
		SetEmailAnchors(anchors);

		sendButton.SetAnchor(anchors.sendButton.gameObject, 0, 0, 0, 0);
		sendButton.Update();
	}

	private void SetDescriptionLabelAnchors(SupportWindowAnchors anchors) {
		descriptionLabel.topAnchor.Set(anchors.descriptionLabelTopLeft, 1, 0);
		descriptionLabel.leftAnchor.Set(anchors.descriptionLabelTopLeft, 0, 0);
		descriptionLabel.bottomAnchor.Set(anchors.descriptionLabelBottomRight, 0, 0);
		descriptionLabel.rightAnchor.Set(anchors.descriptionLabelBottomRight, 1, 0);
		descriptionLabel.ResetAnchors();
		descriptionLabel.Update();
	}

	private void SetMessageBackAnchors(SupportWindowAnchors anchors) {
		messageBack.topAnchor.Set(anchors.messageBackTopLeft, 0, 0);
		messageBack.leftAnchor.Set(anchors.messageBackTopLeft, 0, 0);
		messageBack.bottomAnchor.Set(anchors.messageBackBottomRight, 0, 0);
		messageBack.rightAnchor.Set(anchors.messageBackBottomRight, 0, 0);
		messageBack.ResetAnchors();
		messageBack.Update();
	}

	private void SetInputSize(SupportWindowAnchors anchors) {
		// The collider is built from the message background's corner positions, so the tap area
		// matches the area that background is anchored to.
		Bounds size = BoundsHelper.Create(anchors.messageBackTopLeft.localPosition, anchors.messageBackBottomRight.localPosition);
		inputCollider.center = size.center;
		inputCollider.size = size.size;
	}

	private void SetLabelsAnchors(SupportWindowAnchors anchors) {
		// Offsets of half the label's size on each side keep the label centred on its anchor at
		// its current size. A 200×40 label gets -100, -20, 100, 20.
		titleLabel.SetAnchor(anchors.titleLabel.gameObject, -titleLabel.width / 2, -titleLabel.height / 2, titleLabel.width / 2, titleLabel.height / 2);
		// The error label starts at the anchor's x, extends its own width to the right, and is
		// centred vertically on the anchor.
		errorLabel.SetAnchor(anchors.errorLabel.gameObject, 0, -errorLabel.height / 2, errorLabel.width, errorLabel.height / 2);
		errorLabel.Update();
	}

	private void SetEmailAnchors(SupportWindowAnchors anchors) {
		// Without an email anchor the field is hidden, which also makes GetEmailText return null.
		if (anchors.emailInput == null) {
			emailInput.gameObject.SetActive(false);
		}else {
			emailInput.gameObject.SetActive(true);
			emailInput.transform.localPosition = anchors.emailInput.transform.localPosition;
			emailBack.width = anchors.emailInput.width;
			emailBack.height = anchors.emailInput.height;
			// Only x and y are replaced, so the collider keeps its existing depth.
			Vector3 size = emailInputCollider.size;
			size.x = anchors.emailInput.width;
			size.y = anchors.emailInput.height;
			emailInputCollider.size = size;
		}
	}
	#endregion
	#endregion

	#region Anchors
	private void RemoveAnchors() {
		RemoveAnchorFromWidget(descriptionLabel);
		RemoveAnchorFromWidget(messageBack);
		RemoveAnchorFromWidget(titleLabel);
		RemoveAnchorFromWidget(errorLabel);
	}

	private void RemoveAnchorFromWidget(UIWidget widget) {
		widget.topAnchor.target = null;
		widget.bottomAnchor.target = null;
		widget.leftAnchor.target = null;
		widget.rightAnchor.target = null;
	}
	#endregion
}
