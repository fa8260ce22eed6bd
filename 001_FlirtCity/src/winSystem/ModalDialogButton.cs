/*
 * Holds one ModalDialogButtonData and forwards NGUI's click to its dialog. SetData hides the
 * button when the data is null, and the sprite name comes from the color: Red gives "button_red".
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// A button of the modal dialog: NGUI sends OnClick to its object.
	/// </summary>
	public class ModalDialogButton : MonoBehaviour
	{
		public UILabel label;
		public UISprite background;

		public ModalDialog dialog;
		public ModalDialogButtonData data { get; private set; }

		public void SetData(ModalDialog owner, ModalDialogButtonData buttonData)
		{
			dialog = owner;
			data = buttonData;
			gameObject.SetActive(buttonData != null);
			if (buttonData == null) return;
			if (label != null) label.text = buttonData.GetLabel();
			if (background != null) background.spriteName = "button_" + buttonData.color.ToString().ToLowerInvariant();
		}

		public void OnClick()
		{
			// A click before SetData, or on a button given null data, does nothing.
			if (dialog != null && data != null) dialog.OnButtonClick(data);
		}
	}
}
