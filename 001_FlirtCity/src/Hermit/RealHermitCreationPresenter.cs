/*
 * Presenter for the hermit creation window that checks a submitted name with a server request
 * before accepting it. OnSubmitClick registers a response handler and a game-restart cleanup,
 * sends the escaped name, and locks clicks until requests finish. The response removes both
 * registrations, then either stores the name and marks the presenter as submitted, or flags the
 * name as bad. Either way, OnStateUpdated tells the window to close, or to show the error and
 * clear the field.
 */
using UnityEngine;
using System;

namespace Hermit
{
	public class RealHermitCreationPresenter : IHermitCreationPresenter
	{
		public event Action 	OnStateUpdated;
		
		bool					mSubmitted				= false;
		
		string					mCheckingName 			= null;
		bool					mNameIsBad				= false;

		public void OnSubmitClick(string userName)
		{
			// Submits are ignored after a success, while a check is pending (mCheckingName is
			// set), or when the name is empty.
			if (mSubmitted || checkNameInProgress || string.IsNullOrEmpty(userName))
				return;
			
			mNameIsBad = false;
			
			mCheckingName = userName;
			
			SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.isSwearingText, HandleIsSwearingText);

			Singleton<GameModel>.instance.OnGameRestart += Clear;
			
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.isSwearingText, 
				null,
				"text", StringUtils.AddSlashes(mCheckingName));
			
			winSystem.PermanentWindows.instance.LockClicksUntilRequestsFinished();
		}
		
		
		public void OnAvatarDrawed(Texture2D texture, int[] items)
		{
			HermitAvatarSaver.OnNewAvatar(texture, items);
		}

		public bool closeWindow {
			get { return mSubmitted; }
		}
		
		public bool showError {
			get { return mNameIsBad; }
		}
		
		public bool resetNameField {
			get { return mNameIsBad; }
		}
		
		public int[] playerItems {
			get { return Singleton<User>.instance.playerData.equipedItemsIds; }
		}
		
		public bool playerSex 
		{
			get { return Singleton<User>.instance.playerData.sex; }
		}

		bool checkNameInProgress {
			get { return !string.IsNullOrEmpty(mCheckingName); }
		}

		void OnNameIsBad()
		{
			// Clearing the pending name allows another submit.
			mCheckingName = null;
			
			mNameIsBad = true;
			
			SaveCalls.Call(OnStateUpdated);
		}
		
		void OnNameIsOK()
		{
			FirstSessionData.hermitName = mCheckingName;
			
			Singleton<User>.instance.UpdateUserInfo();
			
			mSubmitted = true;
			
			SaveCalls.Call(OnStateUpdated);

			GameEventsDispatcher.DispatchHermitWayChosen();
		}
		
		void HandleIsSwearingText(SimpleJSON.JSONNode json)
		{
			Clear();

			// Any status other than "ok", including a missing one, counts as a bad name.
			if (json["body"]["status"].Value == "ok")
			{
				OnNameIsOK();
			}
			else
			{
				OnNameIsBad();
			}
		}

		void Clear()
		{
			SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.isSwearingText, null);

			Singleton<GameModel>.instance.OnGameRestart -= Clear;
		}

		public static void ShowWindow()
		{
			Singleton<winSystem.WinManager>.instance.ShowWindow(new HermitCreationWindowInfo(new RealHermitCreationPresenter()));
		}
	}
}
