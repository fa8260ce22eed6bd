using System;

namespace Bank.Commands
{
	/// <summary>
	/// One step of the bank's work. Commands share the bank state, the billing and the finish
	/// callback set once by the bank; a finished command may hand over the next one.
	/// </summary>
	public abstract class BaseBankCommand
	{
		protected static IBankState sBankState;
		protected static IBillingBehavior sBilling;
		static Action<BaseBankCommand> sOnFinished;

		bool mRunning;

		public static void SetStaticParams(IBankState bankState, IBillingBehavior billing, Action<BaseBankCommand> onFinished)
		{
			sBankState = bankState;
			sBilling = billing;
			sOnFinished = onFinished;
		}

		public static void ClearStaticParams()
		{
			sBankState = null;
			sBilling = null;
			sOnFinished = null;
		}

		public void Run()
		{
			mRunning = true;
			Subscribe();
			OnRun();
		}

		/// <summary>
		/// Stops listening without a finish call.
		/// </summary>
		public void Terminate()
		{
			if (!mRunning)
				return;
			mRunning = false;
			Unsubscribe();
		}

		/// <summary>
		/// Same kind of command by default; commands with data compare it too.
		/// </summary>
		public virtual bool EqualWith(BaseBankCommand other)
		{
			return other != null && other.GetType() == GetType();
		}

		protected abstract void OnRun();
		protected virtual void Subscribe() { }
		protected virtual void Unsubscribe() { }

		protected void Finish(BaseBankCommand nextCommand = null)
		{
			if (!mRunning)
				return;
			mRunning = false;
			Unsubscribe();
			if (sOnFinished != null)
				sOnFinished(nextCommand);
		}
	}
}
