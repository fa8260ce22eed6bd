/*
 * Calls the billing's Init and, on its success or failure event, finishes and sets purchase
 * availability on the bank state.
 */
namespace Bank.Commands
{
	/// <summary>
	/// Starts the billing and reports whether purchases are available.
	/// </summary>
	public class InitBankCommand : BaseBankCommand
	{
		protected override void OnRun()
		{
			sBilling.Init();
		}

		protected override void Subscribe()
		{
			sBilling.OnInit += OnInit;
			sBilling.OnInitFailed += OnInitFailed;
		}

		protected override void Unsubscribe()
		{
			sBilling.OnInit -= OnInit;
			sBilling.OnInitFailed -= OnInitFailed;
		}

		void OnInit()
		{
			// Finish unsubscribes first, so a second billing event cannot run this again.
			Finish();
			sBankState.SetPurchaseAvailable(true);
		}

		void OnInitFailed()
		{
			Finish();
			sBankState.SetPurchaseAvailable(false);
		}
	}
}
