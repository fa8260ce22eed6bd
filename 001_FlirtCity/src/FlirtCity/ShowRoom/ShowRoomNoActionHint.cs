using UnityEngine;

namespace FlirtCity.ShowRoom
{
	/// <summary>
	/// While no set was opened for a while, a hint points at the unlocked set in the centre of the
	/// row; opening a set hides it and starts the wait again.
	/// </summary>
	public class ShowRoomNoActionHint : MonoBehaviour
	{
		public GameObject hint;
		public float delay = 5f;

		ShowRoomPresenter mPresenter;
		ShowRoomSlotsViewController mSlotsController;

		public void Init(ShowRoomPresenter presenter, ShowRoomSlotsViewController slotsController)
		{
			mPresenter = presenter;
			mSlotsController = slotsController;
			mPresenter.OnActiveSetIdChange += Restart;
			Restart();
		}

		void OnDestroy()
		{
			Singleton<Timer>.instance.Remove(ShowHint);
			if (mPresenter != null)
				mPresenter.OnActiveSetIdChange -= Restart;
		}

		void Restart()
		{
			Singleton<Timer>.instance.Remove(ShowHint);
			if (hint != null)
				hint.SetActive(false);
			if (mPresenter.activeSetId == -1)
				Singleton<Timer>.instance.AddDelayCall(ShowHint, delay);
		}

		void ShowHint()
		{
			ShowRoomSlot slot = mSlotsController.GetSlotInCenter();
			if (slot == null || hint == null)
				return;
			hint.transform.position = slot.transform.position;
			hint.SetActive(true);
		}
	}
}
