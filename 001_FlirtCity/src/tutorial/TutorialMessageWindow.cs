using System;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// The tutorial's message window: the text of the step, placed at the top when a hole is
	/// shown (so it does not cover it), with a next button only on steps that wait for no widget.
	/// </summary>
	public class TutorialMessageWindow : MonoBehaviour
	{
		public UILabel textLabel;
		public GameObject nextButton;
		public Transform topAnchor;
		public Transform centerAnchor;
		public Transform bottomAnchor;

		public event Action OnNextClick;

		public MessageData data { get; private set; }

		public void SetData(MessageData messageData, bool isWidgetStep, bool hasHole)
		{
			data = messageData;
			if (textLabel != null)
			{
				textLabel.text = messageData.text;
			}
			if (nextButton != null)
			{
				nextButton.SetActive(!isWidgetStep);
			}

			Transform anchor = centerAnchor;
			if (hasHole || messageData.pos == guidance.GuideJSON.EPos.top)
			{
				anchor = topAnchor;
			}
			else if (messageData.pos == guidance.GuideJSON.EPos.bottom)
			{
				anchor = bottomAnchor;
			}
			if (anchor != null)
			{
				transform.position = anchor.position;
			}
		}

		public void OnNext()
		{
			SaveCalls.Call(OnNextClick);
		}
	}
}
