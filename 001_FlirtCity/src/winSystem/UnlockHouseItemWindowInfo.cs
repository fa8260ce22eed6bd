using System;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Data for the window that offers a furniture item above the user's level for gold: the
	/// level it needs, the unlock price, its name, and the buy to run on confirm.
	/// </summary>
	public class UnlockHouseItemWindowInfo : BaseWindowInfo
	{
		public string level;
		public string price;
		public string itemLabel;
		public Action<Transform> buyFunc;

		public UnlockHouseItemWindowInfo(string level, string price, string itemLabel, Action<Transform> buyFunc)
		{
			this.level = level;
			this.price = price;
			this.itemLabel = itemLabel;
			this.buyFunc = buyFunc;
		}

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.UnlockHouseItemWindow; }
		}

		protected override bool isSingle
		{
			get { return true; }
		}

		public override bool isUrgent
		{
			get { return false; }
		}
	}
}
