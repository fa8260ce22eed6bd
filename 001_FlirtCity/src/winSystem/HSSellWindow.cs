/*
 * A confirmation window for a sale. onShow writes the price and message from its info. The sell
 * button runs the caller's sellItemFunc through SaveCalls.Call and then closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace winSystem
{
	public class HSSellWindow : BaseWindow 
	{
		public UILabel priceLabel;
		public UILabel messageLabel;

		private HSSellWindowInfo winInfo;

		public class HSSellWindowInfo : BaseWindowInfo
		{
			public int sellPrice;
			public string message;
			/// <summary>
			/// The sale itself happens in this callback, which comes from whoever opens the window.
			/// </summary>
			public Action sellItemFunc;
		
			public HSSellWindowInfo(int sellPrice, string message, Action sellItemFunc) 
			{
				this.sellPrice = sellPrice;
				this.message = message;
				this.sellItemFunc = sellItemFunc;
			}
			
			public override EType windowType 
			{
				get { return EType.HSSellWindow; }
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

		public override EType windowType {
			get {
				return EType.HSSellWindow;
			}
		}

		#region Events

		protected override void onShow (BaseWindowInfo info)
		{
			winInfo = info as HSSellWindowInfo;
			priceLabel.text = winInfo.sellPrice.ToString();
			messageLabel.text = winInfo.message;
		}

		public void OnSellClick()
		{
			// The callback runs before Close, so it fires while the window is still open.
			SaveCalls.Call(winInfo.sellItemFunc);
			Close();
		}

		#endregion
	}
}
