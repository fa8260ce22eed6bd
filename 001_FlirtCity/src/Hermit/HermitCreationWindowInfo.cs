/*
 * Window info that carries the presenter into HermitCreationWindow.onShow and marks that window as
 * single and not urgent.
 */
namespace Hermit
{
	public class HermitCreationWindowInfo : winSystem.BaseWindowInfo
	{
		public readonly IHermitCreationPresenter hermitPresenter;


		public HermitCreationWindowInfo(IHermitCreationPresenter hp) {
			hermitPresenter = hp;
		}

		public override winSystem.BaseWindow.EType windowType { get { return winSystem.BaseWindow.EType.HermitCreationWindow; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return false; } }
	}
}
