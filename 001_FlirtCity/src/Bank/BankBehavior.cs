/*
 * Runs store work as a queue of bank commands, one at a time. AddNewCommand drops duplicates, and
 * TryRunNextCommand starts the head when nothing is running. Each command reports back through
 * OnCommandFinished, optionally naming a follow-up command to run at once. init connects an
 * AndroidBillingBehavior to the plugin's listener component, gives all commands this object, the
 * billing behavior and the finish callback as static parameters, and schedules the first init
 * command. Commands report through IBankState, and a loading icon stays locked while any command
 * runs or waits.
 */
using System;
using Core;
using System.Collections.Generic;

namespace Bank
{
	public class BankBehavior : SingletonBehaviour<BankBehavior>, IBankState, IDataContainer
	{
		private const string KEY_LOADING_ICON = "BankBehavior";

		private List<Commands.BaseBankCommand> mCommandsQueue = new List<Commands.BaseBankCommand>();
		private IBillingBehavior mBillingBehavior;
		private Commands.BaseBankCommand mCurCommand;

		private bool mPurchasesAvaible;

		#region public events
		public event Action OnPurchaseSuccess;
		public event Action OnPurchaseFailed;
		#endregion

		protected override void init()
		{
			gameObject.name = KEY_LOADING_ICON;
			
			mBillingBehavior = new AndroidBillingBehavior();

			BankGoogleIABEventListener listener = gameObject.GetComponent<BankGoogleIABEventListener>();
			if(listener == null)
			{
				listener = gameObject.AddComponent<BankGoogleIABEventListener>();
			}
		    
		    // Routes the plugin's callbacks into the billing behavior; without this assignment no
		    // billing result would ever reach the commands.
		    listener.inAppEventHandler = mBillingBehavior as IGoogleInAppEventHandler;

			// Must happen before any command is created or run, since commands reach the bank and
			// billing layer only through these static parameters; clear removes them again.
			Commands.BaseBankCommand.SetStaticParams(this, mBillingBehavior, OnCommandFinished);
			
			mBillingBehavior.OnNotFinishedTransaction += OnNotFinishedTransaction;
			mBillingBehavior.OnReset += OnReset;
			
			BankCards.OnServerDataUpdated += OnBankServerDataUpdated;

			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(PostInit, true);
		}

		private void PostInit()
		{
			AddNewCommand(new Commands.InitBankCommand());
		}

		/// <summary>
		/// Terminates the running command and empties the queue before the static command
		/// parameters are cleared.
		/// </summary>
		protected override void clear()
		{
			mPurchasesAvaible = false;

			Reset();

			Commands.BaseBankCommand.ClearStaticParams();

			// clear can run when init never assigned a billing behavior; the event unsubscriptions
			// and StopBilling are then skipped.
			if(mBillingBehavior == null)
			{
				return;
			}

			mBillingBehavior.OnNotFinishedTransaction -= OnNotFinishedTransaction;
			mBillingBehavior.OnReset -= OnReset;

			mBillingBehavior.StopBilling();

			mBillingBehavior = null;

			BankCards.OnServerDataUpdated -= OnBankServerDataUpdated;
		}

		private void OnApplicationPause( bool paused )
		{
			if(!paused)
			{
				if(mCurCommand != null)
				{
					// Tells the billing layer whether a purchase was in flight; only in that case
					// does it schedule a reset.
					mBillingBehavior.OnAppRestoredAfterPause(mCurCommand is Commands.PurchaseCommand);
				}
			}			
		}

		/// <summary>
		/// Starts the head of the queue only when nothing is running; the loading icon is refreshed
		/// in either case.
		/// </summary>
		private void TryRunNextCommand()
		{
			if(mCurCommand == null && mCommandsQueue.Count > 0)
			{
				mCurCommand = mCommandsQueue[0];
				mCommandsQueue.RemoveAt(0);
				mCurCommand.Run();
			}

			CheckLoadingState();
		}

		/// <summary>
		/// A non-null follow-up runs immediately and bypasses both the queue and the duplicate
		/// check. A null value hands control back to the queue.
		/// </summary>
		private void OnCommandFinished(Commands.BaseBankCommand nextCommand)
		{
			mCurCommand = nextCommand;

			if(mCurCommand == null)
			{
				TryRunNextCommand();
			}
			else
			{
				mCurCommand.Run();
			}			
		}

		private void AddNewCommand(Commands.BaseBankCommand newCommand)
		{
			// Commands that EqualWith the running or any queued command are silently dropped. For
			// example, a second inventory query issued while one is queued never runs.
			if(AlreadyHasSameCommand(newCommand))
			{
				return;
			}

			mCommandsQueue.Add(newCommand);
			
			TryRunNextCommand();
		}

		private bool AlreadyHasSameCommand(Commands.BaseBankCommand command)
		{
			if(mCurCommand != null && mCurCommand.EqualWith(command))
			{
				return true;
			}

			for(int i = 0; i < mCommandsQueue.Count; ++i)
			{
				if( mCommandsQueue[i].EqualWith(command) )
				{
					return true;
				}
			}

			return false;
		}

		private void CheckLoadingState()
		{
			if(mCurCommand == null && mCommandsQueue.Count == 0)
			{
				ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.loadingIcon.Unlock(KEY_LOADING_ICON, false);
			}
			else
			{
				ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.loadingIcon.Lock(KEY_LOADING_ICON, false);
			}
		}

		#region public methods
		public void BuyProduct(string cardId, PurchaseData.ESourceName sourceName, UserResource[] buyingResources, PurchaseData.ExtraData[] extraData = null)
		{
			//can't buy if no avaible callbacks
			if(mPurchasesAvaible)
			{
				ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.LockClicksUntilPurchaseFinish();//lock clicks
				
				if(!SingletonBehaviour<RequestBehaviour>.instance.TestInternetConnection())
					return;
				
				BankCard card = BankCards.GetCard(cardId);
				
				PurchaseData purchaseData = new PurchaseData(sourceName, card, buyingResources, extraData);
				
				Commands.PurchaseCommand purchaseCommand = new Commands.PurchaseCommand(purchaseData);
				AddNewCommand(purchaseCommand);
            }
			else
			{
                winSystem.WinHelper.ShowInfoMessage("ET_BILLING_NOT_SUPPORTED");
			}
		}

		private void OnBankServerDataUpdated()
		{
			TryUpdateInventory();
		}
		
		/// <summary>
		/// Needs both purchase availability and loaded card data. Whichever of SetPurchaseAvailable
		/// or OnServerDataUpdated comes last queues the inventory query.
		/// </summary>
		private void TryUpdateInventory()
		{
			if(mPurchasesAvaible && BankCards.inited)
			{
				AddNewCommand(new Commands.QueryInventoryCommand());
			}
		}

		private void OnReset()
		{
			// Terminates current work first, so the new init command starts on an empty queue.
			Reset();

			AddNewCommand(new Commands.InitBankCommand());
		}

		private void OnNotFinishedTransaction(string purchaseID, string purchaseJson)
		{
			// Restored purchases have no buying resources; the card is looked up by the store
			// product id.
			PurchaseData purchaseData = new PurchaseData(PurchaseData.ESourceName.restored, BankCards.GetCard(purchaseID), null);
			
			Commands.SendToServerCommand sendToServerCommand = new Commands.SendToServerCommand(purchaseData, purchaseJson);
			
			AddNewCommand(sendToServerCommand);
		}
		#endregion
		
		#region IBankState
		void IBankState.SetPurchaseAvailable(bool value)
		{
			mPurchasesAvaible = value;
			
			TryUpdateInventory();
		}
		
		void IBankState.UpdateInventory(SStoreInfo[] infos)
		{
			// A null or empty store answer leaves the card prices as they were.
			if(infos != null && infos.Length > 0)
			{
				BankCards.UpdatePriceFromStore(infos);
			}
		}
		
		void IBankState.OnPurchaseResult(bool success, PurchaseData purchaseData)
		{
			if(success)
			{
				// The analytics event uses the card's store currency and converted price and is
				// sent only on success, before the result window opens.
				GameEventsDispatcher.DispatchPurchaseEvent(purchaseData.card.currencyCode, purchaseData.card.realPriceValue);
			}

			winSystem.WinHelper.ShowPurchaseResultWindow(success, purchaseData.buyingResources);

			if(success)
			{
				SaveCalls.Call(OnPurchaseSuccess);
			}
			else
			{
				SaveCalls.Call(OnPurchaseFailed);
			}
		}

		/// <summary>
		/// Only the running command is terminated; queued commands have not started and are simply
		/// dropped.
		/// </summary>
		public void Reset()
		{
			if(mCurCommand != null)
			{
				mCurCommand.Terminate();
				mCurCommand = null;
			}

			mCommandsQueue.Clear();
		}
		#endregion
	}
}
