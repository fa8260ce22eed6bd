/*
 * Shows an achievement's name and description through an Animator, one message at a time.
 * ShowMessage queues a message only while no animation runs; otherwise it triggers Hide, and the
 * new message is not stored. HideMessage clears the labels, resets the Show flag and shows the
 * next queued message.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseAchievementHint : MonoBehaviour
{
		public Animator animator;
		public UILabel  achievementName;
		public UILabel  achievementDesc;
		
		private bool mAnimationInProgress;
		
		private Queue<KeyValuePair<string, string>> mMessage = new Queue<KeyValuePair<string, string>>();
		
		public void ShowMessage(string aName, string description)
		{
				if (!mAnimationInProgress)
				{
						mMessage.Enqueue(new KeyValuePair<string, string>(aName, description));
						CheckAndShowHint();
				} else
				{
						Hide();
				}
		}
		
		private void Hide()
		{
				animator.SetTrigger("Hide");
		}
		
		public void HideMessage()
		{
				achievementName.text = string.Empty;
				achievementDesc.text = string.Empty;
				animator.SetBool("Show", false);
				mAnimationInProgress = false;
				CheckAndShowHint();
		}
		
		private void CheckAndShowHint()
		{
				// The guard keeps a message already on screen from being overwritten.
				if (mMessage.Count > 0 && !mAnimationInProgress)
				{
						KeyValuePair<string, string> value = mMessage.Dequeue();
						achievementName.text = value.Key;
						achievementDesc.text = value.Value;
						animator.SetBool("Show", true);
						mAnimationInProgress = true;
				}
		}
}
