/*
 * Shows the storage's energetic slots for one show and, when the ads manager offers an energy ad,
 * an ad slot. The energy tab is built in code if the prefab has none, and its presenter is made
 * once and reused on later showings. Each server answer refreshes the slots and closes the window
 * once the user's energy covers the show's cost. An ad's result goes to FCAdsHelper.FinishAdShow
 * with Close as its callback.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Energy for a show the player cannot afford: the shop's energetics to buy or use, and an
	/// energy slot for watching an ad when an ad is offered. A buy or use refreshes the slots.
	/// </summary>
	public class BuyEnergyWindow : BaseWindow, IGetRequestAnswer
	{
		const string AD_KEY = ADS.FCAdsConsts.ENERGY;

		public BuffSlotTypeContainer energyTab;
		public EnergyAdSlot adSlot;

		StorageWindowPresenter mPresenter;
		BuffActions mBuffActions;

		public override EType windowType
		{
			get { return EType.BuyEnergy; }
		}

		public int showId { get; private set; }

		protected override void init()
		{
			mBuffActions = new BuffActions(this);
		}

		protected override void onShow(BaseWindowInfo info)
		{
			BuyEnergyWinInfo energyInfo = info as BuyEnergyWinInfo;
			// A missing or other kind of info falls back to show 1, the first entry of
			// Settings.showEnergyCost.
			showId = energyInfo != null ? energyInfo.showId : 1;

			if (energyTab == null)
				energyTab = CreateEnergyTab();

			// Only the first showing makes the presenter and initializes the tab; later showings
			// just reactivate it.
			if (mPresenter == null)
			{
				mPresenter = new StorageWindowPresenter(false, false);
				energyTab.Init(mPresenter, mBuffActions);
			}
			energyTab.Activate(mPresenter, mBuffActions);

			if (adSlot != null)
			{
				bool hasAd = Singleton<GameModel>.instance.GetAdsManager().AskToShowAD(AD_KEY, false);
				adSlot.gameObject.SetActive(hasAd);
				if (hasAd)
					adSlot.Init(OnAdClick, showId);
			}
		}

		public BaseBuffSlotContainer GetEnergyTab()
		{
			return energyTab;
		}

		BuffSlotTypeContainer CreateEnergyTab()
		{
			GameObject slotTemplate = new GameObject("EnergySlot");
			slotTemplate.transform.parent = transform;
			// The template stays inactive, so it only serves as the prefab the tab copies for its
			// slots.
			slotTemplate.SetActive(false);

			GameObject tabObject = new GameObject("Energy");
			tabObject.transform.parent = transform;
			BuffSlotTypeContainer tab = tabObject.AddComponent<BuffSlotTypeContainer>();
			tab.type = BuffSlotTypeContainer.E_StorageWindowItemType.Energetic;
			tab.slotGrid = tabObject.AddComponent<UIGrid>();
			tab.slotPrefab = slotTemplate.AddComponent<BuffSlot>();
			tab.slotsParent = tabObject.transform;
			return tab;
		}

		void OnAdClick(Transform button)
		{
			ADS.FCAdsHelper.TryShowAd(Singleton<GameModel>.instance.GetAdsManager(), AD_KEY, null, OnAdFinish);
		}

		void OnAdFinish(bool adShowed)
		{
			ADS.FCAdsHelper.FinishAdShow(adShowed, Close);
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		/// <summary>
		/// Enough energy after a buy or a use closes the window.
		/// </summary>
		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (isClosed)
				return;

			energyTab.UpdateSlots();
			// showId counts from 1: show 2 costs showEnergyCost[1]. An id outside 1..Length costs
			// 0, so any answer without an error closes the window.
			int cost = showId >= 1 && showId <= Settings.showEnergyCost.Length ? Settings.showEnergyCost[showId - 1] : 0;
			if (errorCode == 0 && Singleton<User>.instance.energy >= cost)
				Close();
		}
	}
}
