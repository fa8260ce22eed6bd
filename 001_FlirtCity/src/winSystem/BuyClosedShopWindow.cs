using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// A closed shop offered for its price in gold (BuyClosedShopWindowInfo): its picture and price.
	/// Buying asks the server (buyShop); without the gold the not-enough-money window opens instead.
	/// The window closes once the shop is bought.
	/// </summary>
	public class BuyClosedShopWindow : BaseWindow, IGetRequestAnswer
	{
		public UITexture image;
		public UILabel priceLabel;

		private BuyClosedShopWindowInfo mInfo;
		private PhotoLoaderHelper mPhotoLoader;

		public override EType windowType { get { return EType.BuyClosedShopWindow; } }

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (BuyClosedShopWindowInfo)info;
			priceLabel.text = mInfo.price.ToString();
			mPhotoLoader = new PhotoLoaderHelper(image, mInfo.imgUrl, ImageLoadFinished);
			mPhotoLoader.StartLoading();
		}

		protected override void onClearState()
		{
			if (mPhotoLoader != null)
			{
				mPhotoLoader.Dispose();
				mPhotoLoader = null;
			}
		}

		public void OnBuyClick()
		{
			RequestFormat request = new RequestFormat(RequestBehaviour.Requests.buyShop, new object[] { mInfo.shopId });
			if (Singleton<User>.instance.CheckMoney(mInfo.price, 0, request))
			{
				SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(this, request);
			}
		}

		void ImageLoadFinished(PhotoLoaderHelper photoLoader, bool success, UITexture image)
		{
			if (success)
			{
				image.enabled = true;
			}
			mPhotoLoader.Dispose();
			mPhotoLoader = null;
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (!isClosed && errorCode == 0)
			{
				Close();
			}
		}
	}
}
