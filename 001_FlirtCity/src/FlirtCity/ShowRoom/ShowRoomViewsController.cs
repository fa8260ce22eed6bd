/*
 * Ties the slot list and the no-action hint to a presenter. Presenter updates refresh the slots,
 * and Destroy undoes that subscription.
 */
using FlirtCity.ShopNS;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomViewsController : MonoBehaviour
	{
		public ShowRoomSlotsViewController slotsController;
		public ShowRoomNoActionHint hintMannager;
		
		private ShowRoomPresenter mPresenter;
		
		
		public void Init(ShowRoomPresenter presenter)
		{
			mPresenter = presenter;
			mPresenter.OnUpdate += UpdateViews;
			slotsController.Init(mPresenter);
			// The hint manager receives slotsController, so it is set up after the slots.
			hintMannager.Init(mPresenter, slotsController);
		}
		
		public void Destroy()
		{
			mPresenter.OnUpdate -= UpdateViews;
			slotsController.Destroy();
		}
		
		private void UpdateViews()
		{
			slotsController.UpdateView();
		}
	}
}
