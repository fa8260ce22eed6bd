using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The window of a ModalDialogInfo: its text and up to two buttons. A button that closes the
	/// dialog starts the close first and then runs its action, so an action that closes the active
	/// window reaches the window under the dialog. One press per showing counts.
	/// A view without its parts (no prefab) gets plain ones.
	/// </summary>
	public class ModalDialog : BaseWindow
	{
		public UILabel textLabel;
		public ModalDialogButton button1;
		public ModalDialogButton button2;
		public GameObject errorDecor;

		private ModalDialogInfo mInfo;
		private bool mPressed;

		public override EType windowType { get { return EType.ModalDialog; } }

		public override bool NeedToCloseOnSceneUnload() { return false; }

		protected override void init()
		{
			if (textLabel == null) textLabel = CreatePart<UILabel>("Text");
			if (button1 == null) button1 = CreateButton("Button1");
			if (button2 == null) button2 = CreateButton("Button2");
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (ModalDialogInfo)info;
			mPressed = false;
			textLabel.text = mInfo.GetText();
			button1.SetData(this, mInfo.button1);
			button2.SetData(this, mInfo.button2);
			if (errorDecor != null) errorDecor.SetActive(mInfo.errorWindow);
		}

		public void OnButtonClick(ModalDialogButtonData data)
		{
			if (mPressed || isClosed) return;
			if (data.closeWindow)
			{
				mPressed = true;
				Close();
			}
			SaveCalls.Call(data.onClick);
		}

		/// <summary>
		/// The back button acts as the last button that closes the dialog; a dialog without one stays.
		/// </summary>
		public override bool CanBeClosedWithBackButton()
		{
			return mInfo != null && GetBackButton() != null;
		}

		public override void TryClose()
		{
			ModalDialogButtonData back = GetBackButton();
			if (back != null) OnButtonClick(back);
		}

		private ModalDialogButtonData GetBackButton()
		{
			if (mInfo.button1 != null && mInfo.button1.closeWindow && mInfo.button2 == null) return mInfo.button1;
			if (mInfo.button1 != null && mInfo.button1.closeWindow && mInfo.button1.onClick == null) return mInfo.button1;
			if (mInfo.button2 != null && mInfo.button2.closeWindow && mInfo.button2.onClick == null) return mInfo.button2;
			return null;
		}

		protected override void onClearState()
		{
			mInfo = null;
		}

		private T CreatePart<T>(string partName) where T : Component
		{
			GameObject go = new GameObject(partName);
			go.transform.parent = transform;
			go.layer = gameObject.layer;
			return go.AddComponent<T>();
		}

		private ModalDialogButton CreateButton(string partName)
		{
			ModalDialogButton button = CreatePart<ModalDialogButton>(partName);
			GameObject labelGo = new GameObject("Label");
			labelGo.transform.parent = button.transform;
			button.label = labelGo.AddComponent<UILabel>();
			button.dialog = this;
			return button;
		}
	}
}
