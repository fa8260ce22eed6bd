using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The bank's answer to a purchase: what was bought on success, the failed view when the store
	/// purchase was cancelled or refused (nothing is credited then).
	/// </summary>
	public class PurchaseResultWindow : BaseWindow
	{
		public GameObject successView;
		public GameObject failedView;

		PurchaseResultWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.PurchaseResultWindow; }
		}

		public bool success
		{
			get { return mInfo != null && mInfo.success; }
		}

		public UserResource[] boughtResources
		{
			get { return mInfo != null && mInfo.success ? mInfo.buyingResources : null; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = info as PurchaseResultWindowInfo;
			if (successView != null) successView.SetActive(success);
			if (failedView != null) failedView.SetActive(!success);
		}

		public void OnOkClick()
		{
			Close();
		}
	}
}
