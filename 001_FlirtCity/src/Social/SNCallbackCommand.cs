using System;

namespace Social
{
	/// <summary>
	/// Does nothing but call back; queued after other commands it reports that they have all run.
	/// </summary>
	public class SNCallbackCommand : SNBaseCommand
	{
		private Action mOnComplete;

		public SNCallbackCommand(Action onComplete)
		{
			mOnComplete = onComplete;
		}

		public override void Run()
		{
			CallComplete();
		}

		protected override void OnComplete()
		{
			SaveCalls.Call(mOnComplete);
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}
	}
}
