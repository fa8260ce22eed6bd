namespace winSystem
{
	/// <summary>
	/// The wardrobe's sell confirmation: shows what the item sells for and sells it only when
	/// confirmed.
	/// </summary>
	public class SellItemWindow : BaseWindow
	{
		public UILabel priceLabel;

		private SellItemWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.SellItemWindow; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (SellItemWindowInfo)info;
			if (priceLabel != null)
			{
				priceLabel.text = mInfo.moneyAmmount.ToString();
			}
		}

		public void OnSellClick()
		{
			SaveCalls.Call(mInfo.OnButtonClick);
			Close();
		}
	}
}
