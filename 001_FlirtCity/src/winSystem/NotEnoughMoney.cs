using SimpleJSON;

namespace winSystem
{
	/// <summary>
	/// Tells the player how much gold or silver is missing. On show it asks the server for its
	/// offer (settingsNeedMoney); the answer comes back through Parse.
	/// </summary>
	public class NotEnoughMoney : BaseWindow
	{
		public UILabel amountLabel;
		public UILabel offerLabel;

		private Info mInfo;

		public override EType windowType { get { return EType.NotEnoughMoney; } }

		/// <summary>The server's offer for the missing money, null until it answers.</summary>
		public JSONNode offer { get; private set; }

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (Info)info;
			offer = null;
			if (amountLabel != null) amountLabel.text = mInfo.moneyAmmo.ToString();
			if (offerLabel != null) offerLabel.text = string.Empty;
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.settingsNeedMoney, null,
				"amount", mInfo.moneyAmmo, "currency", mInfo.currency ? "silver" : "gold");
		}

		public void Parse(JSONNode body)
		{
			offer = body;
			if (offerLabel != null && body != null && mInfo != null) offerLabel.text = body["text"].Value;
		}

		/// <summary>The request that failed for lack of money.</summary>
		public RequestFormat buyRequest { get { return mInfo != null ? mInfo.buyRequestFormat : null; } }

		public void OnOkClick()
		{
			Close();
		}

		protected override void onClearState()
		{
			mInfo = null;
			offer = null;
		}

		/// <summary>
		/// currency is true for silver, false for gold. Urgent: it answers the click that needed the money.
		/// </summary>
		public class Info : BaseWindowInfo
		{
			public int moneyAmmo { get; private set; }
			public bool currency { get; private set; }
			public RequestFormat buyRequestFormat { get; private set; }

			public Info(int moneyAmmo, bool currency, RequestFormat buyRequestFormat)
			{
				this.moneyAmmo = moneyAmmo;
				this.currency = currency;
				this.buyRequestFormat = buyRequestFormat;
			}

			public override EType windowType { get { return EType.NotEnoughMoney; } }

			protected override bool isSingle { get { return true; } }

			public override bool isUrgent { get { return true; } }
		}
	}
}
