/*
 * Window info for the buy-energy window, holding the id of the show that needs the energy; single
 * and not urgent.
 */
namespace winSystem
{
	public class BuyEnergyWinInfo : BaseWindowInfo
	{
		public int showId { get; private set; }

		/// <summary>The show that needs the energy.</summary>
		public BuyEnergyWinInfo(int showId)
		{
			this.showId = showId;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.BuyEnergy; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return false; } }
	}
}
