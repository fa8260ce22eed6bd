using System;

namespace Social
{
	/// <summary>
	/// Starts the network's SDK; the callback gets initedSuccessful as read when the command
	/// completes.
	/// </summary>
	public abstract class SNInitCommand : SNBaseCommand
	{
		private Action<bool> mOnComplete;

		protected SNInitCommand(Action<bool> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected abstract bool initedSuccessful { get; }

		protected override void OnComplete()
		{
			if (mOnComplete != null)
				mOnComplete(initedSuccessful);
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}
	}
}
