using System;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The player's storage: one tab per consumable kind, listing what is owned with use buttons.
	/// Every server reply to a buy or use refreshes the tabs and raises OnUpdate.
	/// </summary>
	public class StorageWindow : BaseWindow, IGetRequestAnswer
	{
		public static StorageWindow instance { get; private set; }

		public BuffShopTabsLogic tabsLogic;
		public UIGrid tabsIconsPrefab;
		public BaseBuffTab[] tabs;
		public UILabel buttonLabel;

		public event Action OnUpdate;

		StorageWindowPresenter mPresenter;
		BuffActions mBuffActions;
		BaseBuffTab mActiveTab;

		public override EType windowType
		{
			get { return EType.StorageWindow; }
		}

		public StorageWindowPresenter presenter
		{
			get { return mPresenter; }
		}

		protected override void init()
		{
			instance = this;
			mBuffActions = new BuffActions(this);
		}

		protected override void clear()
		{
			Unsubscribe();
			if (instance == this)
				instance = null;
		}

		protected override void onShow(BaseWindowInfo info)
		{
			if (mPresenter == null)
			{
				mPresenter = new StorageWindowPresenter(true, ShowTypeSelectSceneLogic.IsDoorOpened(ShowTypeSelectSceneLogic.EShowType.classic));
				mPresenter.OnButtonLabelChange += UpdateButtonLabel;

				EnsureTabs();
				for (int i = 0; i < tabs.Length; i++)
					tabs[i].Init(mPresenter, mBuffActions);

				if (tabsLogic != null)
					tabsLogic.Init(mPresenter, mBuffActions, tabsIconsPrefab, tabs);
				else
					OpenTab(0);
			}
			else
			{
				UpdateTabs(true);
			}

			Singleton<User>.instance.OnResourcesChange += OnStorageChanged;
		}

		/// <summary>
		/// The open tab: the tabs logic's, or the one opened here when the window has none.
		/// </summary>
		public BaseBuffTab activeTab
		{
			get { return tabsLogic != null ? tabsLogic.activeTab : mActiveTab; }
		}

		/// <summary>
		/// A window made without its layout gets one tab per storage item kind, with plain slots.
		/// </summary>
		void EnsureTabs()
		{
			if (tabs != null && tabs.Length > 0)
				return;

			GameObject slotTemplate = new GameObject("BuffSlot");
			slotTemplate.transform.parent = transform;
			slotTemplate.SetActive(false);
			BuffSlot slotPrefab = slotTemplate.AddComponent<BuffSlot>();

			Array kinds = Enum.GetValues(typeof(BuffSlotTypeContainer.E_StorageWindowItemType));
			tabs = new BaseBuffTab[kinds.Length];
			for (int i = 0; i < kinds.Length; i++)
			{
				GameObject tabObject = new GameObject(kinds.GetValue(i).ToString());
				tabObject.transform.parent = transform;
				BuffSlotTypeContainer tab = tabObject.AddComponent<BuffSlotTypeContainer>();
				tab.type = (BuffSlotTypeContainer.E_StorageWindowItemType)kinds.GetValue(i);
				tab.slotGrid = tabObject.AddComponent<UIGrid>();
				tab.slotPrefab = slotPrefab;
				tab.slotsParent = tabObject.transform;
				tabs[i] = tab;
			}
		}

		void OpenTab(int index)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				if (i != index && tabs[i].gameObject.activeSelf)
					tabs[i].Deactivate();
			}
			mActiveTab = tabs[index];
			mActiveTab.Activate(mPresenter, mBuffActions);
		}

		void UpdateTabs(bool refill)
		{
			if (tabsLogic != null)
			{
				tabsLogic.UpdateSlots(refill);
				return;
			}
			for (int i = 0; i < tabs.Length; i++)
				tabs[i].UpdateSlots(refill);
		}

		protected override void onClose()
		{
			Unsubscribe();
		}

		void Unsubscribe()
		{
			if (Singleton<User>.instance != null)
				Singleton<User>.instance.OnResourcesChange -= OnStorageChanged;
		}

		public void OnButtonClick()
		{
			if (mPresenter != null)
				SaveCalls.Call(mPresenter.buttonAction);
		}

		void UpdateButtonLabel()
		{
			if (buttonLabel == null)
				return;
			bool hasLabel = !string.IsNullOrEmpty(mPresenter.buttonLabel);
			buttonLabel.gameObject.SetActive(hasLabel);
			if (hasLabel)
				buttonLabel.text = Singleton<FCLocalization>.instance.GetStr(mPresenter.buttonLabel);
		}

		void OnStorageChanged()
		{
			UpdateTabs(false);
			SaveCalls.Call(OnUpdate);
		}

		public void ScrollToTab(int tabIndex)
		{
			if (tabsLogic != null)
				tabsLogic.ScrollTo(tabIndex, false);
			else
				OpenTab(tabIndex);
		}

		/// <summary>
		/// The slot of the item in the active tab, or null.
		/// </summary>
		public Transform GetBuffTransformById(int itemId)
		{
			BaseBuffSlotContainer tab = activeTab as BaseBuffSlotContainer;
			if (tab == null)
				return null;
			BaseBuffShopSlot slot = tab.FindSlot(itemId);
			return slot == null ? null : slot.transform;
		}

		/// <summary>
		/// Opens the first tab that lists the item; the callback runs once it is shown.
		/// </summary>
		public void ScrollToItem(int itemId, Action onComplete)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				BaseBuffSlotContainer tab = tabs[i] as BaseBuffSlotContainer;
				if (tab != null && tab.FindSlot(itemId) != null)
				{
					if (tabsLogic != null)
						tabsLogic.ScrollTo(i, true);
					else
						OpenTab(i);
					break;
				}
			}
			SaveCalls.Call(onComplete);
		}

		#region IGetRequestAnswer
		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			OnStorageChanged();
		}
		#endregion
	}
}
