/*
 * Carries what the award window needs: the place, the reward resources, the challenge title and
 * the collect callback. It opens the top award window type as single and not urgent. hasReward is
 * false for a null or empty reward array.
 */
using System;

using winSystem;

namespace FlirtCity.Tops.Interface.Award
{
	public class TIAwardWinInfo : BaseWindowInfo
	{
		public readonly int place;
		public readonly UserResource[] reward;
		public readonly string challengeTitle;
		public readonly Action onGetReward;

		public TIAwardWinInfo(int place, UserResource[] reward, string challengeTitle, Action onGetReward)
		{
			this.place = place;
			this.reward = reward;
			this.challengeTitle = challengeTitle;
			this.onGetReward = onGetReward;
		}

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.TopAwardWindow; }
		}

		protected override bool isSingle
		{
			get { return true; }
		}

		public override bool isUrgent
		{
			get { return false; }
		}

		public bool hasReward
		{
			get { return reward != null && reward.Length > 0; }
		}
	}
}
