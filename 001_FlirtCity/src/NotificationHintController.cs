/*
 * Shows each message in its own hint, created as a new child from the prefab. A message is shown
 * at once. When a new hint finishes appearing, any other hint that is fully visible or hiding is
 * destroyed, so the newer message replaces the older one. Hints that finish hiding are destroyed
 * through OnComplete.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class NotificationHintController : MonoBehaviour 
{
	public NotificationHint hintPrefab;

	private List<NotificationHint> mHintInstances = new List<NotificationHint>();
	private Queue<string> mQueueOfMessages = new Queue<string>();

	public void ShowMessage(string message)
	{
		mQueueOfMessages.Enqueue(message);
		CheckQueueAndShowFirstMessage();
	}

	private void CheckQueueAndShowFirstMessage()
	{
		// ShowMessage enqueues and this dequeues straight away, so the queue is empty again after
		// each call.
		if (mQueueOfMessages.Count > 0)
		{
			var instance = gameObject.AddChild(hintPrefab, true, false);
			mHintInstances.Add(instance);

			instance.OnComplete += OnHintShowingComplete;
			instance.OnBecameVisible += OnHintBacameVisible;
			instance.ShowMessage(mQueueOfMessages.Dequeue());
		}
	}

	private void OnHintBacameVisible(NotificationHint hint)
	{
		DestroyOtherActiveHints(hint);
	}

	private void OnHintShowingComplete(NotificationHint hint)
	{
		DestroyHint(hint);
	}

	private void DestroyOtherActiveHints(NotificationHint lastActiveHint)
	{
		var hintsForDestroy = new List<NotificationHint>();

		foreach (var hint in mHintInstances)
		{
			// Hints still playing their show animation have messageVisible false and are left to
			// finish.
			if (hint != null && hint != lastActiveHint && hint.messageVisible)
			{
				hintsForDestroy.Add(hint);
			}
		}

		// Destruction happens in a second loop so mHintInstances is not changed while it is being
		// enumerated.
		foreach (var hint in hintsForDestroy)
		{
			DestroyHint(hint);
		}
	}

	private void DestroyHint(NotificationHint hint)
	{
		var result = mHintInstances.Remove(hint);
		hint.OnBecameVisible -= OnHintBacameVisible;
		hint.OnComplete -= OnHintShowingComplete;
		Destroy(hint.gameObject);
	}
}
