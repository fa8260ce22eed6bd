/*
 * Pages through a quest's pre-dialog or post-dialog, chosen by Info.isPreDialog. mPage indexes
 * both the messages and the button labels of that QuestDialogData. Each click advances until the
 * last page and then closes the window; only a pre-dialog goes on to open the quest's QuestWindow
 * through the WinManager.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The quest's dialog pages (the pre-dialog before a new quest, or the post-dialog). The button of
	/// each page turns to the next; after the last page of a pre-dialog the quest's window opens.
	/// </summary>
	public class QuestDialog : BaseWindow
	{
		public UILabel messageLabel;
		public UILabel buttonLabel;
		public UISprite characterIcon;

		private Info mInfo;
		private int mPage;

		public override EType windowType { get { return EType.QuestDialog; } }

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (Info)info;
			mPage = 0;
			if (characterIcon != null && !string.IsNullOrEmpty(mInfo.icon)) characterIcon.spriteName = mInfo.icon;
			ShowPage();
		}

		private void ShowPage()
		{
			QuestDialogData dialog = mInfo.dialog;
			// A null dialog or an index past the end leaves the labels as they were, so a dialog
			// with zero messages shows only the prefab's text.
			if (dialog == null || mPage >= dialog.messagesCount) return;
			if (messageLabel != null) messageLabel.text = dialog.GetMessage(mPage);
			if (buttonLabel != null) buttonLabel.text = dialog.GetButtonLabel(mPage);
		}

		public void OnButtonClick()
		{
			if (mInfo == null) return;
			// With 3 messages, clicks on pages 0 and 1 advance. The click on page 2 closes,
			// because 2+1 is not below 3. A null dialog closes on the first click.
			if (mInfo.dialog != null && mPage + 1 < mInfo.dialog.messagesCount)
			{
				mPage++;
				ShowPage();
				return;
			}
			// The quest and the flag are read into locals before Close, so opening the QuestWindow
			// afterwards does not depend on mInfo.
			Quests.Data quest = mInfo.quest;
			bool openQuest = mInfo.isPreDialog;
			Close();
			if (openQuest)
			{
				Singleton<WinManager>.instance.ShowWindow(new QuestInfo(EType.QuestWindow, quest));
			}
		}

		protected override void onClearState()
		{
			mInfo = null;
			mPage = 0;
		}

		public class Info : BaseWindowInfo
		{
			public Quests.Data quest { get; private set; }
			public bool isPreDialog { get; private set; }

			public Info(Quests.Data quest, bool isPreDialog)
			{
				this.quest = quest;
				this.isPreDialog = isPreDialog;
			}

			public QuestDialogData dialog { get { return isPreDialog ? quest.preDialog : quest.postDialog; } }

			public string icon { get { return isPreDialog ? quest.preDialogIcon : quest.postDialogIcon; } }

			public override EType windowType { get { return EType.QuestDialog; } }

			protected override bool isSingle { get { return false; } }

			public override bool isUrgent { get { return false; } }

			/// <summary>
			/// The same quest object on the same side counts as one dialog, so a quest's pre-dialog
			/// and post-dialog stay distinct.
			/// </summary>
			protected override bool isEqual(BaseWindowInfo info)
			{
				Info other = info as Info;
				return other != null && other.quest == quest && other.isPreDialog == isPreDialog;
			}
		}
	}
}
