using System;
using SimpleJSON;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// Shows the step's message and is done when the player presses the window's next button.
	/// </summary>
	public class TutorialMessageCommand : TutorialCommand
	{
		private TutorialMessageWindow mWindow;

		public TutorialMessageCommand(JSONNode json, Action<bool> onFinish) : base(json, onFinish)
		{
		}

		public override void Start()
		{
			base.Start();
			mWindow = UnityEngine.Object.FindObjectOfType<TutorialMessageWindow>();
			if (mWindow == null)
			{
				// No window to read it in: the message counts as read.
				tryToComplete();
				return;
			}
			mWindow.OnNextClick += tryToComplete;
		}

		protected override void clear()
		{
			if (mWindow != null)
			{
				mWindow.OnNextClick -= tryToComplete;
				mWindow = null;
			}
			base.clear();
		}
	}
}
