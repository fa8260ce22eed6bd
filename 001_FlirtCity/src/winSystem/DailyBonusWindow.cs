using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The daily bonus row: the prefab holds a slot for each day (its gold days marked), the days
	/// reached lit and the current one shown as the last. The take button takes today's bonus
	/// (receiveDailyBonus) once: the reward flies into the top panel and the window closes.
	/// </summary>
	public class DailyBonusWindow : BaseWindow, IGetRequestAnswer
	{
		public DailyBonusSlot[] slots;
		public UIButton takeButton;

		private DailyBonus.DayReward_t mReward;

		public override EType windowType { get { return EType.DailyBonus; } }

		protected override void onShow(BaseWindowInfo info)
		{
			DailyBonus bonus = Singleton<DailyBonus>.instance;
			// Days past the row are shown on its last slot, as they pay its reward.
			int current = Mathf.Min(bonus.days, slots.Length - 1);
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].UpdateView(i, i <= current, i == current);
			}
			takeButton.isEnabled = bonus.isCompleted;
		}

		/// <summary>
		/// Take button: refused once today's bonus is taken or asked for.
		/// </summary>
		public void OnTakeClick()
		{
			if (!takeButton.isEnabled)
			{
				return;
			}
			takeButton.isEnabled = false;
			mReward = Singleton<DailyBonus>.instance.GetActiveDayReward();
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveDailyBonus, this);
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (isClosed || errorCode != 0)
			{
				return;
			}
			TopPanelChangeAnimHelper.AnimDailyBonus(takeButton.transform, mReward);
			Close();
		}
	}
}
