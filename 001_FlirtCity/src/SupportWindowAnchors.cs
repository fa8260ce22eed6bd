/*
 * Holds the transforms and widgets that SupportWindowContent lays its own widgets out against. A
 * null emailInput makes that layout hide the email field.
 */
using UnityEngine;

public class SupportWindowAnchors : MonoBehaviour {
	public Transform titleLabel;
	public Transform descriptionLabelTopLeft;
	public Transform descriptionLabelBottomRight;
	public Transform topicLabel;
	public Transform topicTopLeft;
	public Transform topicBottomRight;
	public Transform messageBackTopLeft;
	public Transform messageBackBottomRight;
	public Transform errorLabel;
	public Transform sendButton;
	public UIWidget emailInput;
	public UIWidget backgroundSize;
}
