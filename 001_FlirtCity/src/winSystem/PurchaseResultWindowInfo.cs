/*
 * Carries one purchase outcome. PurchaseResultWindow reads buyingResources only when success is
 * true.
 */
namespace winSystem
{
	public class PurchaseResultWindowInfo : BaseWindowInfo
	{
		public bool success { get; private set; }
		/// <summary>
		/// May be null on failure, since the window never reads it then.
		/// </summary>
		public UserResource[] buyingResources { get; private set; }

		/// <summary>Shown at once over other windows, one per purchase.</summary>
		public PurchaseResultWindowInfo(bool success, UserResource[] buyingResources)
		{
			this.success = success;
			this.buyingResources = buyingResources;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.PurchaseResultWindow; } }

		protected override bool isSingle { get { return false; } }

		public override bool isUrgent { get { return true; } }
	}
}
