namespace winSystem
{
	public class EmptyWindowInfo : BaseWindowInfo
	{
		private readonly BaseWindow.EType mType;
		private readonly bool mSingle;
		private readonly bool mUrgent;

		/// <summary>
		/// A window that needs nothing but its type. A single one is one context per type.
		/// </summary>
		public EmptyWindowInfo(BaseWindow.EType type, bool single, bool urgent = false)
		{
			mType = type;
			mSingle = single;
			mUrgent = urgent;
		}

		public override BaseWindow.EType windowType { get { return mType; } }

		protected override bool isSingle { get { return mSingle; } }

		public override bool isUrgent { get { return mUrgent; } }
	}
}
