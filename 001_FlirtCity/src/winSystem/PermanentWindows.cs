using System;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The UI that stays over every scene: the loading sign, the quest progress popup, the
	/// notification hints, the click blocker and the windows kept for the whole game (its
	/// BaseWindowToRegister children, registered with the WinManager). Made from
	/// Resources/PermanentWindows when that prefab exists; parts it lacks are made plainly.
	/// Clicks are blocked while a lock holds: LockClicks holds until UnlockClicks, the Until... forms
	/// also end by themselves when their event comes. UnlockClicks ends every lock.
	/// </summary>
	public class PermanentWindows : ResourceSingletonBehaviour<PermanentWindows>
	{
		public LoadingIcon loadingIcon;
		public QuestPopup questPopup;
		public NotificationHintController notificationHint;
		public GameObject clickBlocker;

		private bool mClicksLocked;
		private Action mPendingUnlock;

		public bool isClicksLocked { get { return mClicksLocked || (loadingIcon != null && loadingIcon.blocksClicks); } }

		protected override void init()
		{
			if (loadingIcon == null) loadingIcon = CreateChild("LoadingIcon").AddComponent<LoadingIcon>();
			if (questPopup == null) questPopup = CreateChild("QuestPopup").AddComponent<QuestPopup>();
			if (notificationHint == null) notificationHint = CreateNotificationHint();
			if (clickBlocker == null) clickBlocker = CreateChild("ClickBlocker");
			loadingIcon.OnStateChanged += UpdateBlocker;
			UpdateBlocker();
			Singleton<WinManager>.instance.RegisterWindowsIn(gameObject);
		}

		protected override void clear()
		{
			if (loadingIcon != null) loadingIcon.OnStateChanged -= UpdateBlocker;
			ClearPendingUnlock();
		}

		public void LockClicks()
		{
			mClicksLocked = true;
			UpdateBlocker();
		}

		public void UnlockClicks()
		{
			ClearPendingUnlock();
			mClicksLocked = false;
			UpdateBlocker();
		}

		/// <summary>
		/// Until every request sent so far has its answer.
		/// </summary>
		public void LockClicksUntilRequestsFinished()
		{
			LockClicks();
			ClearPendingUnlock();
			Action unlock = UnlockClicks;
			mPendingUnlock = () => SingletonBehaviour<RequestBehaviour>.instance.RemoveWaitForAllRequestsCallback(unlock);
			SingletonBehaviour<RequestBehaviour>.instance.WaitForAllRequestsComplete(unlock);
		}

		/// <summary>
		/// Until the current scene is unloaded.
		/// </summary>
		public void LockClicksUntilSceneUnloading()
		{
			LockClicks();
			ClearPendingUnlock();
			Action unlock = UnlockClicks;
			Singleton<SceneTeleporter>.instance.OnSceneUnloaded += unlock;
			mPendingUnlock = () => Singleton<SceneTeleporter>.instance.OnSceneUnloaded -= unlock;
		}

		/// <summary>
		/// Until the bank reports the purchase's success or failure.
		/// </summary>
		public void LockClicksUntilPurchaseFinish()
		{
			LockClicks();
			ClearPendingUnlock();
			Action unlock = UnlockClicks;
			Bank.BankBehavior bank = SingletonBehaviour<Bank.BankBehavior>.instance;
			bank.OnPurchaseSuccess += unlock;
			bank.OnPurchaseFailed += unlock;
			mPendingUnlock = () =>
			{
				bank.OnPurchaseSuccess -= unlock;
				bank.OnPurchaseFailed -= unlock;
			};
		}

		private void ClearPendingUnlock()
		{
			Action pending = mPendingUnlock;
			mPendingUnlock = null;
			if (pending != null) pending();
		}

		private void UpdateBlocker()
		{
			if (clickBlocker != null) clickBlocker.SetActive(isClicksLocked);
		}

		private GameObject CreateChild(string childName)
		{
			GameObject go = new GameObject(childName);
			go.transform.parent = transform;
			go.layer = gameObject.layer;
			return go;
		}

		private NotificationHintController CreateNotificationHint()
		{
			NotificationHintController controller = CreateChild("NotificationHints").AddComponent<NotificationHintController>();
			GameObject prefab = CreateChild("NotificationHint");
			prefab.SetActive(false);
			NotificationHint hint = prefab.AddComponent<NotificationHint>();
			hint.currentAnimation = prefab.AddComponent<Animation>();
			hint.label = prefab.AddComponent<UILabel>();
			controller.hintPrefab = hint;
			return controller;
		}
	}
}
