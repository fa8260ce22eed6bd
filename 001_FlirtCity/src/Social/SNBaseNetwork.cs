/*
 * Turns each network call into a command from the factory and runs the commands from a queue, one
 * after another. When a command completes, its OnFinished event calls OnCommandFinished, which
 * clears the command and starts the next one. The friend lists live in an SNBaseFriends:
 * friend-loading commands fill them, Logout and Reset empty them, and invites remove the invited
 * friends. A loading counter raises OnLoadingStarted when the first friend load begins and
 * OnLoadingFinished when the last one ends. Subclasses supply the session state, the token and the
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Social
{
	/// <summary>
	/// A social network driven by commands from its factory. Commands run one at a time in the
	/// order they were added; each starts when the one before it has completed.
	/// </summary>
	public abstract class SNBaseNetwork : ISocialNetwork
	{
		private ISNBaseFactory mFactory;
		private SNCommandPermissions mPermissions;
		private SNBaseFriends mFriends;

		private Queue<SNBaseCommand> mCommands = new Queue<SNBaseCommand>();
		private SNBaseCommand mCurrentCommand;
		/// <summary>
		/// Set while the loop in RunNext runs, so that a nested call coming from a command that
		/// completes returns at once.
		/// </summary>
		private bool mRunningNext;
		/// <summary>
		/// Number of friend loads still open. Two overlapping LoadAllFriends calls count 1, 2, then
		/// 1, 0, which raises one start event and one finish event.
		/// </summary>
		private int mLoadingCounter;

		protected SNBaseNetwork(ISNBaseFactory factory, SNCommandPermissions permissions, SNBaseFriends friends)
		{
			mFactory = factory;
			mPermissions = permissions;
			mFriends = friends;
		}

		public event Action OnLoadingStarted;
		public event Action OnLoadingFinished;
		public event Action<IList<string>> OnFriendsInvited;

		protected abstract bool initialized { get; }
		public abstract bool isSessionValid { get; }
		public abstract bool isRealNetwork { get; }
		public abstract string accessToken { get; }
		public abstract string name { get; }

		public bool isLoadingInProgress { get { return mLoadingCounter > 0; } }

		public IEnumerable<SNInviteFriend> allInviteFriends { get { return mFriends.inviteFriends; } }
		public IEnumerable<string> allInstalledFriends { get { return mFriends.installedFriends; } }

		public bool IsInited()
		{
			return initialized;
		}

		public virtual void Init(Action<bool> onInitComplete)
		{
			AddCommand(mFactory.GetInit(onInitComplete, mPermissions.GetInitPermissions()));
		}

		public virtual void Login(Action<string> onLoginComplete)
		{
			AddCommand(mFactory.GetLogin(onLoginComplete, mPermissions.GetLoginPermissions()));
		}

		public virtual void Logout(Action onLogoutComplete)
		{
			// The friend lists are emptied at once, before the queued logout command runs.
			mFriends.Clear();
			AddCommand(mFactory.GetLogout(onLogoutComplete));
		}

		public void DeleteSocialRequests()
		{
			AddCommand(mFactory.GetDeleteRequest());
		}

		public void SendHelp(string recieverID, int skillID)
		{
			AddCommand(mFactory.GetSendHelp(recieverID, skillID));
		}

		public void SendReminder(string recieverID)
		{
			AddCommand(mFactory.GetSendReminder(recieverID));
		}

		/// <summary>
		/// Loads both friend lists; the callback runs after both commands have completed.
		/// </summary>
		public void LoadAllFriends(Action onLoadFriendsComplete)
		{
			StartLoading();
			AddCommand(mFactory.GetInstalledFriends(mFriends.SetInstalledFriends));
			AddCommand(mFactory.GetFriendsToInvite(mFriends.SetInviteFriends));
			// The empty command is queued last, so its callback runs only after both friend
			// commands have completed.
			AddCommand(mFactory.GetEmpty(() =>
			{
				FinishLoading();
				SaveCalls.Call(onLoadFriendsComplete);
			}));
		}

		public void LoadUserData(Action<SNUserData> onUserLoadComplete)
		{
			AddCommand(mFactory.GetUserInfo(onUserLoadComplete));
		}

		public void MakePost(SNPostData postData, Action<bool> onComplete)
		{
			AddCommand(mFactory.GetMakePost(postData, onComplete));
		}

		/// <summary>
		/// Invites the loaded invitable friends that are not in excludeIDs.
		/// </summary>
		public void ShowInviteDialog(string[] excludeIDs, string title, string message)
		{
			List<string> ids = new List<string>();
			foreach (SNInviteFriend friend in mFriends.inviteFriends)
			{
				// With invitable friends a, b and c and excludeIDs {b}, a and c are invited.
				if (excludeIDs == null || Array.IndexOf(excludeIDs, friend.id) < 0)
					ids.Add(friend.id);
			}
			if (ids.Count == 0)
				return;
			InviteFriends(ids.ToArray(), title, message);
		}

		public void InviteFriends(string[] friendsIds, string title, string message)
		{
			if (friendsIds == null || friendsIds.Length == 0)
				return;

			SNInviteParams inviteParams = new SNInviteParams();
			inviteParams.invitingFriends = friendsIds;
			inviteParams.postingMessage = message;
			inviteParams.title = title;
			AddCommand(mFactory.GetInvite(inviteParams, OnInvited));
		}

		public virtual void Reset()
		{
			// Queued commands are dropped. The running command is cleared, which removes its
			// OnFinished handler, so a late completion never reaches OnCommandFinished.
			mCommands.Clear();
			if (mCurrentCommand != null)
			{
				mCurrentCommand.Clear();
				mCurrentCommand = null;
			}
			mFriends.Clear();
			// The counter goes to zero without raising OnLoadingFinished, and every handler of the
			// events is removed.
			mLoadingCounter = 0;
			OnLoadingStarted = null;
			OnLoadingFinished = null;
			OnFriendsInvited = null;
		}

		protected void AddCommand(SNBaseCommand command)
		{
			// A null command from the factory is skipped.
			if (command == null)
				return;
			mCommands.Enqueue(command);
			RunNext();
		}

		private void RunNext()
		{
			// A command that completes inside Run comes back here; the loop, not recursion, starts
			// the next one.
			if (mRunningNext)
				return;
			mRunningNext = true;
			try
			{
				// The loop stops while a command is still running after Run; its later completion
				// starts RunNext again through OnCommandFinished.
				while (mCurrentCommand == null && mCommands.Count > 0)
				{
					SNBaseCommand command = mCommands.Dequeue();
					mCurrentCommand = command;
					// The handler is added before Run, so a command that completes inside Run is
					// also seen.
					command.OnFinished += OnCommandFinished;
					try
					{
						command.Run();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						// A command that throws in Run never completes; it is dropped so the queue
						// goes on.
						if (mCurrentCommand == command)
						{
							command.Clear();
							mCurrentCommand = null;
						}
					}
				}
			}
			finally
			{
				mRunningNext = false;
			}
		}

		private void OnCommandFinished(SNBaseCommand command)
		{
			// A completion from a command that is no longer current, for example one dropped by
			// Reset, is ignored.
			if (mCurrentCommand != command)
				return;
			mCurrentCommand = null;
			command.Clear();
			RunNext();
		}

		private void OnInvited(IList<string> ids)
		{
			// The invited friends are removed before the event, so its listeners see the shortened
			// list.
			mFriends.RemoveInviteFriends(ids);
			SaveCalls.Call(OnFriendsInvited, ids);
		}

		private void StartLoading()
		{
			mLoadingCounter++;
			if (mLoadingCounter == 1)
				SaveCalls.Call(OnLoadingStarted);
		}

		private void FinishLoading()
		{
			// A finish without a matching start, for example after Reset set the counter to zero,
			// is ignored.
			if (mLoadingCounter == 0)
				return;
			mLoadingCounter--;
			if (mLoadingCounter == 0)
				SaveCalls.Call(OnLoadingFinished);
		}
	}
}
