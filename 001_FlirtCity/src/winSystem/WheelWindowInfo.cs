/*
 * Describes a request for the wheel-of-fortune window: a single, non-urgent window that records
 * whether it was opened as a daily bonus.
 */
namespace winSystem
{
	public class WheelWindowInfo : BaseWindowInfo 
	{
		public bool isDailyBonus { get; private set; }

        public WheelWindowInfo(bool dailyBonus)
        {
            this.isDailyBonus = dailyBonus;
        }

        public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.WheelOfFortune; }
		}

		protected override bool isSingle
		{
			get { return true; }
		}

        public override bool isUrgent
        {
            get { return false; }
        }

        /// <summary>
        /// Matches only another wheel request with the same daily-bonus flag.
        /// </summary>
        protected override bool isEqual(BaseWindowInfo info)
        {
            WheelWindowInfo wheelWindowInfo = info as WheelWindowInfo;
            if (wheelWindowInfo == null)
            {
                return false;
            }
            return isDailyBonus == wheelWindowInfo.isDailyBonus;
        }
    }
}
