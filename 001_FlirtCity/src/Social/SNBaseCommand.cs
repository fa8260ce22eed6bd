using System;

namespace Social
{
	/// <summary>
	/// One social-network operation. The network runs its commands one at a time: Run starts the
	/// work, CallComplete reports the result (OnComplete) and hands control back to the network,
	/// which then clears the command (OnClear).
	/// </summary>
	public abstract class SNBaseCommand
	{
		private bool mCompleted;

		/// <summary>
		/// Set by the network that queued the command; called once after OnComplete.
		/// </summary>
		public event Action<SNBaseCommand> OnFinished;

		public abstract void Run();

		protected abstract void OnComplete();

		protected abstract void OnClear();

		protected void CallComplete()
		{
			// A command completes once; a late SDK callback after that is ignored.
			if (mCompleted)
				return;

			mCompleted = true;
			try
			{
				OnComplete();
			}
			finally
			{
				Action<SNBaseCommand> onFinished = OnFinished;
				OnFinished = null;
				if (onFinished != null)
					onFinished(this);
			}
		}

		public void Clear()
		{
			OnFinished = null;
			OnClear();
		}
	}
}
