using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The wheel of fortune (WheelWindowInfo). From its button it shows the server's sectors
	/// (getWheelContent); a spin uses one of the player's spins, the server draws and credits the
	/// sector (getWheelWinBonusId) and the wheel turns to it; spins are bought for gold
	/// (buyWheelSpins). Opened by the daily bonus wheel event it shows the event's sectors, turns to
	/// the event's sector once and takes that prize (receiveDailyBonusWheel).
	/// </summary>
	public class WheelOfFortuneWindow : BaseWindow, IGetRequestAnswer
	{
		private const float LOSERS_SHADING = 0.5f;

		public WheelSectors sectors;
		public WheelRotation rotation;
		public UILabel spinsLabel;
		public GameObject buySection;
		public UILabel priceLabel;

		private WheelWindowInfo mInfo;
		// From the spin until the wheel stops; a daily turn stays used until the window closes.
		private bool mSpinning;

		public override EType windowType { get { return EType.WheelOfFortune; } }

		protected override void init()
		{
			rotation.OnWheelStop = OnWheelStop;
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (WheelWindowInfo)info;
			buySection.SetActive(!mInfo.isDailyBonus);
			priceLabel.text = Settings.oneWheelTurnCost.ToString();
			UpdateSpins();
			// Shown again by a repeated event while turning: the turn goes on.
			if (mSpinning)
			{
				return;
			}
			if (mInfo.isDailyBonus)
			{
				sectors.UpdateSectors();
			}
			else
			{
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getWheelContent, this);
			}
		}

		protected override void onClearState()
		{
			mSpinning = false;
		}

		/// <summary>
		/// Spin button: refused while the wheel turns and, for a paid spin, without spins.
		/// </summary>
		public void OnSpinClick()
		{
			if (mSpinning)
			{
				return;
			}
			if (mInfo.isDailyBonus)
			{
				Spin();
				return;
			}
			if (Singleton<User>.instance.turnCountInWOF <= 0)
			{
				return;
			}
			mSpinning = true;
			Singleton<User>.instance.DecrementWofSpins();
			UpdateSpins();
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getWheelWinBonusId, this);
		}

		/// <summary>
		/// Buy button: one spin for its price in gold.
		/// </summary>
		public void OnBuyClick()
		{
			RequestFormat request = new RequestFormat(RequestBehaviour.Requests.buyWheelSpins, new object[] { 1 });
			if (Singleton<User>.instance.CheckMoney(Settings.oneWheelTurnCost, 0, request))
			{
				SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(this, request);
			}
		}

		private void Spin()
		{
			mSpinning = true;
			sectors.sectorsShading = 1f;
			rotation.SetRandomDeviation(sectors.GetRandomDeviation());
			rotation.BeginRotate(sectors.GetSlotAngle(Singleton<WheelData>.instance.winIndex));
		}

		private void OnWheelStop()
		{
			WheelData wheel = Singleton<WheelData>.instance;
			sectors.StartAnimation();
			sectors.sectorsShading = LOSERS_SHADING;
			UserResource[] prize = { wheel.GetSlotData(wheel.winIndex).value.ConvertIntoPrize() };
			TopPanelChangeAnimHelper.AnimUserResources(rotation.transform, prize);
			if (mInfo.isDailyBonus)
			{
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveDailyBonusWheel, this);
			}
			else
			{
				mSpinning = false;
			}
		}

		private void UpdateSpins()
		{
			spinsLabel.text = Singleton<User>.instance.turnCountInWOF.ToString();
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (isClosed)
			{
				return;
			}
			UpdateSpins();
			switch (requests[0])
			{
				case RequestBehaviour.Requests.getWheelContent:
					sectors.UpdateSectors();
					break;
				case RequestBehaviour.Requests.getWheelWinBonusId:
					if (errorCode == 0)
					{
						Spin();
					}
					else
					{
						mSpinning = false;
					}
					break;
				case RequestBehaviour.Requests.buyWheelSpins:
					if (errorCode == 0)
					{
						TopPanelChangeAnimHelper.AnimWOFMoney(buySection.transform, 1, -Settings.oneWheelTurnCost);
					}
					break;
			}
		}
	}
}
