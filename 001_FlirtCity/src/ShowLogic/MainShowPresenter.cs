/*
 * Runs the client side of a three-seat show round. Server JSON is parsed into a queue of actions
 * in mActions, and UpdateShow plays them one at a time while the view listens to the events and
 * reports back through callbacks. Each action passes through PerformPreAction, which focuses the
 * acting player and starts a skill dialog or cheat animation. It then passes through
 * PerformReadyAction, which applies its effect to scores or state, and finally through
 * FinishPerformAction, which blocks cheats, spends bonuses and pops the queue. mProcessing,
 * mWaitPreActionEnd and mActionInFinishState keep a repeated UpdateShow or callback from
 * restarting a step in progress. Redraw requests go through OnNeedUpdate, which defers OnUpdate
 * via the EventDispatcher and is suppressed while paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree.Util;
using P31RestKit;
using Quest;
using QuestHelp;
using Series;
using SimpleJSON;
using SoundsSystem;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ShowLogic
{
	public class MainShowPresenter
	{
		// Data
		public int[] playerScore = new int[3];
		/// <summary>
		/// Order follows the opponents array in ParseStartShow. An index here is the seat index
		/// used in events, playerScore, mPlayerPointBonus and dialogToShow.
		/// </summary>
		public List<Player> players = new List<Player>();
		private Player m_Target;

		/// <summary>
		/// The setter stores value.Clone() rather than the passed player, so ChangeSkills updates
		/// act on the stored object; null clears it.
		/// </summary>
		public Player target
		{
			get { return m_Target; }
			private set
			{
				if (value == null)
					m_Target = null;
				else
					m_Target = value.Clone();
			}
		}

		/// <summary>
		/// mBlockedCheats is a set, while mDisabledCheats is a list that can receive the same id
		/// twice. HandleCheatBlocking is the only method that fills them, and Reset clears them.
		/// </summary>
		private HashSet<int> mBlockedCheats = new HashSet<int>();
		/// <summary>
		/// Per-seat flag set when that seat's UseCheat1 resolves. It is cleared, raising
		/// OnCheatPointsBonusSpent, when that seat's next UseSkill or UseCheat4 finishes.
		/// </summary>
		private bool[] mPlayerPointBonus = new bool[3];

		public int showTurn { get; private set; }
		public int killedPlayerIndex { get; private set; }
		/// <summary>
		/// Set while actions are queued so that, once the queue drains, one UpdateShow pass unhides
		/// the buttons and gives the turn back to the user.
		/// </summary>
		private bool mNeedUpdate = true;
		/// <summary>
		/// Keyed by seat index from GetPlayerIndex, then by the used-cheat key chosen in
		/// PerformPreAction, mapping to a use count.
		/// </summary>
		private Dictionary<int, Dictionary<int, int>> mUsedCheats = new Dictionary<int, Dictionary<int, int>>();

		public int userIndex { get; private set; }
		public int expReward { get; private set; }
		public int silverReward { get; private set; }
		public bool userWonShow { get; private set; }
		/// <summary>
		/// Holds a seat index, not an id, once FinishShow resolves.
		/// </summary>
		public int winnerId { get; private set; }
		public int maxSkill { get; private set; }

		public bool error { get; private set; }
		public bool showMenu { get; private set; }
		public bool targetSelectMenuVisible { get; private set; }
		public bool hideCheats { get; private set; }
		public int enabledPlayerIndex { get; private set; }

		/// <summary>
		/// Key is the speaking seat (0 to 2), 3 for the target's answer, or -1 when no dialog is
		/// pending.
		/// </summary>
		public KeyValuePair<int, string> dialogToShow { get; private set; }

		public bool isWaiting { get; private set; }

		public bool hasActions { get { return mActions.hasActions; } }
		public bool isBlindShow { get { return Singleton<TVShow>.instance.GetShowType() == ShowType.Blind; } }

		/// <summary>
		/// True from PerformPreAction until FinishPerformAction or RestoreShowView. While it is
		/// set, UpdateShow only tries the ready step.
		/// </summary>
		private bool mProcessing;
		/// <summary>
		/// Set by each handled case of PerformReadyAction and by ShowTargetDialog. While it is set,
		/// PerformReadyAction returns at once, so an effect is applied once per action.
		/// </summary>
		private bool mActionInFinishState;
		/// <summary>
		/// Set for UseSkill actions until OnDialogShowEnd. It holds back the ready step and makes
		/// OnCheatAnimFinish and OnPointsAnimFinish ignore calls.
		/// </summary>
		private bool mWaitPreActionEnd;
		private bool mShowNoActTip;
		private bool mPaused;

		// Parse / Factory
		protected TVShowPredictions mPredictions;
		protected TVShowActions mActions;
		/// <summary>
		/// Id of the cheat the local user just triggered, with 0 meaning none; HandleCheatBlocking
		/// consumes it.
		/// </summary>
		private int mUsingCheatID;

		protected Show.Network.TVShowServerOperations mTVShowServerOperations;
		private List<int> mDisabledCheats;

		// Scene refrences
		private winSystem.StorageWindow mStorageWindow;
		private LoadContainer mLoadContainer;
		private Func<TVShowPresenter.EState> mGetState;
		private Func<bool> mIsControlledMode;

		public event Action<LoadContainer> OnShowStart;
		public event Action OnOponentsViewsLoaded;
		public event Action OnUpdate;
		public event Action OnPresenterStateUpdate;
		public event Action<int, int> OnPlaySkillAnimation;
		public event Action OnHideSkillAnimation;
		public event Action OnSpeedUpShowFinish;
		public event Action OnShowFinish;
		public event Action OnShowEndAnimFinish;
		public event Action OnWaitUpdate;
		public event Action OnSkipAnimation;
		public event Action OnShowStartAnimStart;
		public event Action OnShowStartAnimEnd;
		public event Action OnActionFinished;
		public event Action OnUserTurn;
		public event Action OnShowEndAnimStart;
		public event Action OnShowButtons;
		public event Action OnHideButtons;
		public event Action OnShowTargetDialog;
		public event Action<int, int> OnPreCheatAction;
		public event Action<int> OnKillPlayer;
		public event Action<int[]> OnPetardPointsChange;
		public event Action OnCheatPointsBonusReceived;
		public event Action<int> OnCheatPointsBonusSpent;
		public event Action<int, int> OnCheat2PointsGet;
		public event Action OnSkillAnswer;
		public event Action OnNewTurn;
		public event Action<bool> OnUpdateNoActTip;
		public event Action<int, int> OnPoinstChangeAfterSkill;

		protected TVShowUseSkillBehaviour mUseSkillBehaviour;

		/// <summary>
		/// Order matters. Predictions and actions must exist before CreateSkillBehaviour reads
		/// them, and mGetState must be assigned before the final UpdateShow calls it. The virtual
		/// factories run before any subclass constructor body.
		/// </summary>
		public MainShowPresenter(Show.Network.TVShowServerOperations tvShowServerOperations,
			Func<TVShowPresenter.EState> getState,
			Func<bool> isControlledMode)
		{
			hideCheats = true;

			InitPredictions();
			mActions = new TVShowActions(CreateActionFactory());

			mGetState = getState;
			mIsControlledMode = isControlledMode;

			mTVShowServerOperations = tvShowServerOperations;
			mTVShowServerOperations.OnStartShow += ProcessShowStart;
			mTVShowServerOperations.OnSpeedUpShow += OnSpeedUpShowFinishCall;

			mDisabledCheats = new List<int>();

			mUseSkillBehaviour = CreateSkillBehaviour();

			UpdateShow();
		}

		protected virtual TVShowActionFactory CreateActionFactory()		{
			return new TVShowActionFactory();
		}

		protected virtual void InitPredictions()		{
			mPredictions = new TVShowPredictions();
		}

		/// <summary>
		/// OnShowStart listeners receive the new container to register their loads before
		/// OnMainPartLoaded is signalled. The onLoaded handler then drops the container and raises
		/// OnOponentsViewsLoaded.
		/// </summary>
		private void ProcessShowStart()
		{
			mLoadContainer = new LoadContainer();

			mLoadContainer.onLoaded += OnOponentsViewsLoadedCall;
			OnShowStart.Call(mLoadContainer);
			mLoadContainer.OnMainPartLoaded();
		}

		protected virtual TVShowUseSkillBehaviour CreateSkillBehaviour()		{
			return new TVShowUseSkillBehaviour(mActions, mPredictions, mTVShowServerOperations);
		}

		private void ClearLoadContainer()
		{
			if(mLoadContainer != null)
			{
				mLoadContainer.onLoaded -= OnOponentsViewsLoadedCall;
				mLoadContainer = null;
			}
		}

		public void SetPause(bool value)
		{
			// Resuming requests a redraw, since OnNeedUpdate drops requests while paused.
			mPaused = value;

			if(!value)
				OnNeedUpdate();
		}
		/// <summary>
		/// True only when no actions are queued and the enabled seat is the user's.
		/// </summary>
		public bool isUserTurn { get { return !hasActions && userIndex == enabledPlayerIndex; } }

		/// <summary>
		/// Returns every field to its pre-show state and detaches from the storage window and load
		/// container. showTurn restarts at 1, and userIndex and killedPlayerIndex restart at -1.
		/// </summary>
		public void Reset()
		{
			mUseSkillBehaviour.Clear();
			players.Clear();
			mPaused = false;
			playerScore = new int[3];
			showTurn = 1;
			killedPlayerIndex = -1;
			mUsingCheatID = 0;

			mPredictions.Clear();
			mActions.Clear();

			mNeedUpdate = true;
			mProcessing = false;
			userWonShow = false;

			target = null;
			mBlockedCheats.Clear();

			error = false;
			maxSkill = 0;
			mDisabledCheats.Clear();

			ClearDialogMessage();
			mPlayerPointBonus = new bool[3];
			winnerId = 0;

			userIndex = -1;
			expReward = 0;
			silverReward = 0;
			userWonShow = false;

			showMenu = true;
			targetSelectMenuVisible = true;

			hideCheats = true;
			enabledPlayerIndex = 0;

			ClearStorageWindow();

			isWaiting = false;
			mUsingCheatID = 0;

			mActionInFinishState = false;
			mWaitPreActionEnd = false;

			ClearLoadContainer();
			mUsedCheats.Clear();
			mShowNoActTip = false;
		}

		/// <summary>
		/// Raises OnUpdate later through the EventDispatcher rather than inline. Requests made
		/// while paused are dropped, not queued.
		/// </summary>
		private void OnNeedUpdate()
		{
			if(mPaused)
				return;

			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnUpdateCall, false);
		}

		private void OnUpdateCall()
		{
			OnUpdate.Call();
		}

		public void StartShow(Player newTarget)
		{
			target = newTarget;
		}

		public void PlayStartAnimation()
		{
			OnShowStartAnimStart.Call();
		}

		public void OnShowStartAnimEndCall()
		{
			OnNeedUpdate();
			OnShowStartAnimEnd.Call();
		}

		public void UseSkill(int skillID)
		{
			mUseSkillBehaviour.UseSkill(skillID, showTurn);
		}

		/// <summary>
		/// Mirrors UseCheat's checks without using anything. It returns false while actions are
		/// queued and true for stored items; otherwise the money check decides, and an id the shop
		/// doesn't know passes.
		/// </summary>
		public bool CanUseCheat(int id)
		{
			if(mActions.hasActions)
			{
				return false;
			}

			if(Singleton<User>.instance.IsInStorage(id))
			{
				return true;
			}

			var item = Shop.Instance.GetConsumableById(id);
			if(item != null)
			{
				var buyRequest = new RequestFormat(RequestBehaviour.Requests.cheatBuy, new object[] { id });
				if(!Singleton<User>.instance.CheckMoney(item.goldPrice, item.silverPrice, buyRequest, true))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only on the purchase path. A stored item is applied locally and sent
		/// without the purchase flag, returning false. Otherwise the money check must pass, or the
		/// shop must not know the id, and the request is sent with the flag set.
		/// </summary>
		public bool UseCheat(int id)
		{
			if(mActions.hasActions)
			{
				return false;
			}

			if(Singleton<User>.instance.IsInStorage(id))
			{
				PerformCheatUse(id);
				mTVShowServerOperations.UseCheat(id);
				return false;
			}

			var item = Shop.Instance.GetConsumableById(id);
			if(item != null)
			{
				var buyRequest = new RequestFormat(RequestBehaviour.Requests.cheatBuy, new object[] { id });
				if(!Singleton<User>.instance.CheckMoney(item.goldPrice, item.silverPrice, buyRequest, true))
				{
					return false;
				}
			}
			PerformCheatUse(id);
			mTVShowServerOperations.UseCheat(id, true);
			return true;
		}

		/// <summary>
		/// Remembers the cheat for HandleCheatBlocking and hands the prediction's cheat action to
		/// mActions as the predicted action.
		/// </summary>
		public void PerformCheatUse(int cheatId)
		{
			mUsingCheatID = cheatId;
			mActions.SetPredictedAction(mPredictions.CreateCheatAction(cheatId));
		}

		/// <summary>
		/// Ignored unless the state lies in the Show to ShowFinished range. Opponents are appended
		/// in JSON order, so their positions become seat indexes. players isn't cleared here, so
		/// Reset must run first.
		/// </summary>
		public void ParseStartShow(JSONNode json)
		{
			if(!IsShowActivated())
			{
				Debug.LogWarning("[TVShow] no active show");
				return;
			}

			mPredictions.SetMessages(json["messages"]);

			var opponentsArr = json["opponents"];
			for(var i = 0; i < opponentsArr.Count; i++)
			{
				var player = new Player();
				player.Parse(opponentsArr[i]);
				AddPlayer(player);
			}

			Parse(json);
			// Needs target already set by StartShow; otherwise UpdateMaxSkill only logs a warning.
			UpdateMaxSkill();
		}

		/// <summary>
		/// Drives the queue, and acts only in the Battle state. With actions queued it hides the
		/// buttons, then either starts the next action or applies a started one once it is ready
		/// and no skill dialog is pending. With an empty queue it runs one restore pass guarded by
		/// mNeedUpdate.
		/// </summary>
		public void UpdateShow()
		{
			if(mPaused)
			{
				return;
			}

			if(mGetState() == TVShowPresenter.EState.Battle)
			{
				if(hasActions)
				{
					mNeedUpdate = true;
					HideButtons();
					if(!mProcessing)
					{
						PerformPreAction();
					}
					else if(!mWaitPreActionEnd && mActions.currentAction.isReady)
					{
						PerformReadyAction();
					}
				}
				else if(mNeedUpdate)
				{
					mNeedUpdate = false;
					UnhideButtons();
					EnablePlayer(userIndex);
				}
			}
		}

		/// <summary>
		/// Queued actions are appended. A final block stores the rewards and appends a finish
		/// action whose scores are remapped from player ids to seat indexes.
		/// </summary>
		public void Parse(JSONNode json)
		{
			if(JsonUtils.HasKey(json, "actions"))
			{
				mActions.ParseActions(json["actions"]);
			}

			if(JsonUtils.HasKey(json, "final"))
			{
				var fin = json["final"];

				expReward = fin["addExp"].AsInt;
				silverReward = fin["addMoney"].AsInt;

				// Example: players [a, b, c] and final scores [{id b, score 40}] give scores [0,
				// 40, 0]. Entries whose id matches no seat are dropped.
				var scores = new int[playerScore.Length];
				var finalSores = fin["scores"].AsArray;
				for(var i = 0; i < finalSores.Count; i++)
				{
					var index = GetPlayerIndexById(finalSores[i]["id"]);
					if(index > -1)
					{
						scores[index] = finalSores[i]["score"].AsInt;
					}
				}

				mActions.AddFinishCommand(fin["winner"], scores);

				Singleton<User>.instance.dropItemsData.ParseShowItems(fin["dropItems"].AsArray);
			}
		}

		private void PerformPreAction()
		{
			// Set at once, so UpdateShow won't start this action again.
			mProcessing = true;

			var action = mActions.currentAction;
			var playerAction = action as TVShowPlayerAction;

			PlayCheatSound(action.type);

			// Player actions focus the acting seat and start their visual phase. Actions without a
			// player go straight to PerformReadyAction.
			if(playerAction != null)
			{
				int index = GetPlayerIndexById(playerAction.id);
				EnablePlayer(index);
				switch(action.type)
				{

					case TVShowActionType.E_List.UseSkill:
						// A skill waits for OnDialogShowEnd before its effect, so the ready check
						// below is skipped.
						mWaitPreActionEnd = true;

						var useSkillAction = action as TVShowUseSkillAction;
						var message = ReplacePlayerName(useSkillAction.playerMessage, index);
						dialogToShow = new KeyValuePair<int, string>(index, message);
						// The animation receives skill - 1; for example, skill 2 plays animation
						// 1.
						OnPlaySkillAnimation.Call(index, useSkillAction.skill - 1);
						OnNeedUpdate();
						break;
					case TVShowActionType.E_List.UseCheat1:
						// The key recorded in mUsedCheats differs from the slot sent to the view.
						// UseCheat1 records 0 with slot 0, UseCheat2 records 3 with slot 1,
						// UseCheat3 records 1 with slot 2, and UseCheat4 records 2 with slot 3.
						AddUsedCheat(0);
						OnPreCheatAction.Call(0, index);
						break;
					case TVShowActionType.E_List.UseCheat2:
						AddUsedCheat(3);
						OnPreCheatAction.Call(1, index);
						break;
					case TVShowActionType.E_List.UseCheat3:
						AddUsedCheat(1);
						OnPreCheatAction.Call(2, index);
						break;
					case TVShowActionType.E_List.UseCheat4:
						AddUsedCheat(2);
						OnPreCheatAction.Call(3, index);
						break;
				}

				// A cheat that is already ready applies at once; otherwise a later UpdateShow
				// applies it once isReady turns true.
				if(!mWaitPreActionEnd && action.isReady)
				{
					PerformReadyAction();
				}
			}
			else
			{
				PerformReadyAction();
			}
		}

		public string ReplacePlayerName(string message, int playerIndex)
		{
			// playerIndex must be a valid seat, since players is indexed directly.
			return message.Replace("#NAME", players[playerIndex].name);
		}

		public int GetUserIndex()
		{
			return userIndex;
		}

		/// <summary>
		/// Applies the current action's effect in the Battle state only. Most cases wait for a view
		/// callback to end the action, but ChangeSkills and FinishShow end it immediately.
		/// </summary>
		private void PerformReadyAction()
		{
			if(mActionInFinishState)
			{
				return;
			}

			if(mGetState() == TVShowPresenter.EState.Battle)
			{
				mProcessing = true;

				var action = mActions.currentAction;
				var playerAction = action as TVShowPlayerAction;

				var index = -1;

				PlayCheatSound(action.type);

				if(playerAction != null)
				{
					index = GetPlayerIndexById(playerAction.id);
				}

				switch(action.type)
				{
					case TVShowActionType.E_List.UseSkill:
						mActionInFinishState = true;
						OnSkillAnswer.Call();
						break;
					case TVShowActionType.E_List.UseCheat1:
						mActionInFinishState = true;
						// The flag is set for the acting seat and is spent in FinishPerformAction.
						mPlayerPointBonus[index] = true;
						OnCheatPointsBonusReceived.Call();
						break;
					case TVShowActionType.E_List.UseCheat2:
						mActionInFinishState = true;
						// The score itself is added later in OnPointsAnimFinish.
						OnCheat2PointsGet.Call(index, playerAction.scoreAdd);
						break;
					case TVShowActionType.E_List.UseCheat3:
						mActionInFinishState = true;
						var enemyKillAction = action as TVShowEnemyKillAction;
						killedPlayerIndex = GetPlayerIndexById(enemyKillAction.victimID);
						// killedPlayerIndex keeps the last victim until Reset.
						playerScore[killedPlayerIndex] = 0;
						OnKillPlayer.Call(killedPlayerIndex);
						break;
					case TVShowActionType.E_List.UseCheat4:
						mActionInFinishState = true;
						var petardAction = action as TVShowPetardAction;
						// Example with petardPower 0.5, scores [10, 20, 30], acting seat 0 and
						// scoreAdd 5. Seat 0 becomes 15, and the others lose (int)(20*0.5)=10 and
						// (int)(30*0.5)=15. That gives scores [15, 10, 15] and deltas [5, -10,
						// -15] for the view.
						playerScore[index] += petardAction.scoreAdd;

						var petardScore = new int[players.Count];
						for(var i = 0; i < players.Count; i++)
						{
							if(i != index)
							{
								petardScore[i] = -(int)(playerScore[i] * petardAction.petardPower);
								playerScore[i] += petardScore[i];
							}
							else
							{
								petardScore[i] = petardAction.scoreAdd;
							}
						}

						OnPetardPointsChange.Call(petardScore);
						break;
					case TVShowActionType.E_List.ChangeSkills:
						mActionInFinishState = true;
						var changeSkillsAction = action as TVShowChangeSkillAction;
						// Skill totals changed, so maxSkill is recomputed before the action ends
						// without any view callback.
						target.SetTotalSkills(changeSkillsAction.skills);
						UpdateMaxSkill();
                        FinishPerformAction();
						break;
					case TVShowActionType.E_List.ChangeTurn:
						mActionInFinishState = true;
						var changeTurnAction = action as TVShowChangeTurnAction;
						showTurn = changeTurnAction.turnNumber;
						OnNewTurn.Call();
						break;
					case TVShowActionType.E_List.FinishShow:
						mActionInFinishState = true;
						var finalAction = action as TVShowFinalAction;
						// winnerId becomes a seat index, so userWonShow compares seats.
						winnerId = GetPlayerIndexById(finalAction.winnerID);
						userWonShow = winnerId == userIndex;
						// Overwrites the scores with the final action's values, discarding locally
						// accumulated ones.
						for(var i = 0; i < playerScore.Length; i++)
						{
							playerScore[i] = finalAction.scores[i];
						}

						// Expects an object tagged GameController that carries ShowSceneLogic in
						// the loaded scene.
						var ssl = GameObject.FindGameObjectWithTag("GameController").GetComponent<ShowSceneLogic>();
						ssl.ShowFinish(winnerId);

						OnShowFinish.Call();
                        
                        FinishPerformAction();
						break;
				}
			}
		}

		private bool IsShowActivated()
		{
			var state = mGetState();
			// Relies on enum order: any state declared between Show and ShowFinished counts as
			// active.
			return state >= TVShowPresenter.EState.Show && state <= TVShowPresenter.EState.ShowFinished;
		}

		/// <summary>
		/// Seat of the current action's player, or -1 for actions without one.
		/// </summary>
		private int GetPlayerIndex()
		{
			var action = mActions.currentAction;
			var playerAction = action as TVShowPlayerAction;

			var index = -1;
			if(playerAction != null)
			{
				index = GetPlayerIndexById(playerAction.id);
			}
			return index;
		}

		public void OnCheatAnimFinish()
		{
			// Ignored while a skill dialog is pending; otherwise the current action ends.
			if(mWaitPreActionEnd)
			{
				return;
			}

			FinishPerformAction();
		}

		public void OnPointsAnimFinish()
		{
			if(mWaitPreActionEnd)
			{
				return;
			}

			var action = mActions.currentAction;

			// UseSkill ends here only when no dialog is left to show. UseCheat2 adds its points
			// but doesn't end the action here, and other types end here.
			switch(action.type)
			{
				case TVShowActionType.E_List.UseSkill:
					if(dialogToShow.Key == -1)
						FinishPerformAction();
					break;
				case TVShowActionType.E_List.UseCheat2:
					var playerAction = action as TVShowPlayerAction;

					var index = -1;
					if(playerAction != null)
					{
						index = GetPlayerIndexById(playerAction.id);
					}
					playerScore[index] += playerAction.scoreAdd;
				break;
				default:
					FinishPerformAction();
					break;
			}
		}

		private void FinishPerformAction()
		{
			// With an empty queue, only the view is restored.
			if(!mActions.hasActions)
			{
                RestoreShowView();
                return;
			}

			var action = mActions.currentAction;
			if(action is TVShowAction)
			{
				var showAction = action as TVShowAction;

				// Runs before PopCurrentAction so the action's blockID and canUseAgain are still
				// readable.
				HandleCheatBlocking(showAction.blockID, showAction.canUseAgain);
			}

			switch(action.type)
			{
				case TVShowActionType.E_List.UseSkill:
				case TVShowActionType.E_List.UseCheat4:
					var index = GetPlayerIndex();
					if(index != -1 && mPlayerPointBonus[index])
					{
						mPlayerPointBonus[index] = false;
						OnCheatPointsBonusSpent.Call(index);
					}
					break;
			}

			// Clearing these flags and popping the action lets the next UpdateShow start the
			// following action.
			mProcessing = false;
			mActions.PopCurrentAction();
			OnActionFinished.Call();

			OnNeedUpdate();
			mActionInFinishState = false;

			// OnUserTurn fires only when this was the last queued action.
			if(!mActions.hasActions)
				OnUserTurn.Call();
		}

		public void OnDialogShowEnd()
		{
			// Lifts the hold set in PerformPreAction so the next UpdateShow can apply the skill's
			// effect.
			mWaitPreActionEnd = false;
			ClearDialogMessage();
			OnNeedUpdate();
		}

		public void ShowTargetDialog()
		{
			// Marks the finish state so PerformReadyAction won't rerun for this skill. The score
			// change is only announced here, and OnPointsAnimationEnd adds it.
			mActionInFinishState = true;

			var action = mActions.currentAction;
			var useSkillAction = action as TVShowUseSkillAction;
			var playerAction = action as TVShowPlayerAction;

			var index = GetPlayerIndexById(playerAction.id);
			// Assumes the current action is a skill action and that target is set.
			var message = useSkillAction.targetAnswer.Replace("#NAME", target.name);
			dialogToShow = new KeyValuePair<int, string>(3, message);

			OnShowTargetDialog.Call();

			SoundHelper.PlayPointsSound(useSkillAction.scoreAdd);
			OnPoinstChangeAfterSkill.Call(index, useSkillAction.scoreAdd);			
			OnNeedUpdate();
		}

		public void OnPointsAnimationEnd()
		{
			var action = mActions.currentAction;

			var useSkillAction = action as TVShowUseSkillAction;
			var playerAction = action as TVShowPlayerAction;

			var index = GetPlayerIndexById(playerAction.id);
			// Skill actions add their scoreAdd; other actions add the player action's scoreAdd.
			playerScore[index] += useSkillAction != null ? useSkillAction.scoreAdd : playerAction.scoreAdd;
			OnNeedUpdate();
		}

		public void OnTargetDialogShowEnd()
		{
			ClearDialogMessage();
			OnNeedUpdate();
		}

		private void CallUpdateShow()
		{
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(()=>{UpdateShow();}, false);
		}

		/// <summary>
		/// If the user has a cheat in flight, the item is consumed. When it can't be reused and no
		/// block id came with the action, that cheat itself is blocked. Example: cheat 7 with
		/// blockID 0 and canUseAgain false blocks 7; with blockID 9 it blocks 9 instead.
		/// </summary>
		private void HandleCheatBlocking(int blockCheatID, bool canUserAgain)
		{
			if(mUsingCheatID > 0)
			{
				if(!canUserAgain)
				{
					if(blockCheatID == 0)
						blockCheatID = mUsingCheatID;
					
				}

				Singleton<User>.instance.UseItem(mUsingCheatID);
				mUsingCheatID = 0;
			}

			if(blockCheatID != 0)
			{
				mBlockedCheats.Add(blockCheatID);
				mDisabledCheats.Add(blockCheatID);
			}
		}

		/// <summary>
		/// Re-enables the user's seat when a show is active. It runs QHManager's share_win shortcut
		/// when a share task is pending and QHManager isn't already in progress.
		/// </summary>
		public void ShowSceneLoaded()
		{
			if(IsShowActivated())
			{
				EnablePlayer(userIndex);
			}

			if(Singleton<Quests>.instance.CheckForShareTasks() && !ResourceSingletonBehaviour<QHManager>.instance.inProgress)
			{
				ResourceSingletonBehaviour<QHManager>.instance.RunShortcut(0, "share_win");
			}
		}

		private void AddPlayer(Player player)
		{
			// The user's entry is replaced by User's own playerData object, and userIndex records
			// its position.
			if(player.id == Singleton<User>.instance.playerData.id)
			{
				player = Singleton<User>.instance.playerData;
				userIndex = players.Count;
			}
			players.Add(player);
		}

		/// <summary>
		/// maxSkill is the largest GetMaxSkill over the target and every seat. It also reruns on
		/// the storage window's OnUpdate.
		/// </summary>
		public void UpdateMaxSkill()
		{
			if(target == null)
			{
				Debug.LogWarning("[TVShow] show isn't active!");
				return;
			}

			maxSkill = target.GetMaxSkill();
			for(var i = 0; i < players.Count; i++)
			{
				maxSkill = Mathf.Max(maxSkill, players[i].GetMaxSkill());
			}
			OnNeedUpdate();
		}

		/// <summary>
		/// Linear search that returns -1 for an unknown id. Several callers index arrays with the
		/// result, so ids are expected to belong to a seat.
		/// </summary>
		public int GetPlayerIndexById(string id)
		{
			for(var i = 0; i < players.Count; i++)
			{
				if(players[i].id == id)
				{
					return i;
				}
			}
			return -1;
		}

		public void StopAnimation()
		{
			OnSkipAnimation.Call();
		}

		// Sounds
		private void PlayCheatSound(TVShowActionType.E_List actionType)
		{
			// Plays one sound per cheat type. UseCheat2 and UseCheat3 pick a sound by the user's
			// sex flag, and other action types play nothing.
			switch(actionType)
			{
				case TVShowActionType.E_List.UseCheat1:
					SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_gracefully);
					break;
				case TVShowActionType.E_List.UseCheat2:
					if(Singleton<User>.instance.playerData.sex)
					{
						SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_bouquet);
					}
					else
					{
						SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_kiss);
					}
					break;
				case TVShowActionType.E_List.UseCheat3:
					if(Singleton<User>.instance.playerData.sex)
					{
						SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_compromising_boy);
					}
					else
					{
						SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_compromising_girl);
					}
					break;
				case TVShowActionType.E_List.UseCheat4:
					SoundHelper.PlayInteractSound(E_InteractEvents.use_bonus_fireworks);
					break;
			}
		}

		private System.Collections.IEnumerator WaitForPredictionFinishing(TVShowPlayerAction action)
		{
			while(action.isPredicted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Reads the set, while IsChearDisabled reads the list; HandleCheatBlocking fills both
		/// together.
		/// </summary>
		public bool IsCheatBlocked(int cheatId)
		{
			return mBlockedCheats.Contains(cheatId);
		}

		// View Callbacks
		public void HideButtons()
		{
			// The hideCheats guard means TopPanel clicks are locked once per hide, not once per
			// call.
			if(hideCheats)
				return;

			targetSelectMenuVisible = true;
			hideCheats = true;
			SingleSceneBehaviour<TopPanel>.instance.LockClicks();
			OnHideButtons.Call();
		}

		private void UnhideButtons()
		{
			// Counterpart to HideButtons; it unlocks TopPanel clicks only if the buttons were
			// hidden.
			if(!hideCheats)
				return;

			targetSelectMenuVisible = false;
			hideCheats = false;
			SingleSceneBehaviour<TopPanel>.instance.UnlockClicks();
			OnShowButtons.Call();
		}

		public void SetShowMenuVisibility(bool value)
		{
			showMenu = value;
		}

		public void SetTargetSelectMenuVisibility(bool value)
		{
			targetSelectMenuVisible = value;
			OnPresenterStateUpdate.Call();
		}

		public bool IsChearDisabled(int id)
		{
			return mDisabledCheats.Contains(id);
		}

		public void SpeedUpShow()
		{
			HideButtons();
			mTVShowServerOperations.SpeedUpShow();
		}

		private void OnSpeedUpShowFinishCall()
		{
			OnSpeedUpShowFinish.Call();
		}

		public void EnablePlayer(int index)
		{
			// Choosing the same seat again does nothing, which avoids a redundant update.
			if(enabledPlayerIndex == index)
			{
				return;
			}
			enabledPlayerIndex = index;
			OnNeedUpdate();
		}

		public void PlayEndAnim()
		{
			HideButtons();
			OnShowEndAnimStart.Call();
		}

		public void ShowEndAnimFinish()
		{
			OnShowEndAnimFinish.Call();
		}

		public void ClearDialogMessage()
		{
			// Key -1 marks no pending dialog, and OnPointsAnimFinish checks for it.
			dialogToShow = new KeyValuePair<int, string>(-1, string.Empty);
		}

		/// <summary>
		/// ClearStorageWindow, which Reset calls, should run before a replacement; otherwise the
		/// old window keeps its subscription.
		/// </summary>
		public void InitStorageWindow(winSystem.StorageWindow storageWindow)
		{
			mStorageWindow = storageWindow;
			mStorageWindow.OnUpdate += UpdateMaxSkill;
		}

		public void ClearStorageWindow()
		{
			if(mStorageWindow != null)
			{
				mStorageWindow.OnUpdate -= UpdateMaxSkill;
				mStorageWindow = null;
			}
		}

		public void SetWaiting(bool value)
		{
			isWaiting = value;
			OnWaitUpdate.Call();
		}

		public bool GetTargetSex()
		{
			return target.sex;
		}

		public bool NeedShowPointsBonus(int index)
		{
			return mPlayerPointBonus[index];
		}

		private void OnOponentsViewsLoadedCall(ILoadable loadContainer)
		{
			ClearLoadContainer();
			OnOponentsViewsLoaded.Call();
		}

		public Dictionary<int, int> GetUsedCheats(int playerId)
		{
			Dictionary<int, int> cheats;
			// A seat with no recorded cheats gets a new empty dictionary that isn't stored.
			if(!mUsedCheats.TryGetValue(playerId, out cheats))
			{
				cheats = new Dictionary<int, int>();
			}
			return cheats;
		}

		private void AddUsedCheat(int cheatId)
		{
			// Counts uses per seat and per used-cheat key.
			var playerIndex = GetPlayerIndex();

			Dictionary<int, int> cheats;
			if(!mUsedCheats.TryGetValue(playerIndex, out cheats))
			{
				mUsedCheats[playerIndex] = new Dictionary<int, int>();
			}

			if(mUsedCheats[playerIndex].ContainsKey(cheatId))
				mUsedCheats[playerIndex][cheatId]++;
			else
				mUsedCheats[playerIndex][cheatId] = 1;
		}

		public void NewTurnAnimEnd()
		{
			// The ChangeTurn action waits for this view callback before it ends.
			FinishPerformAction();
		}

		public void ShowNoActTip()
		{
			// Raises the event only on a change, and never in controlled mode.
			if(!mShowNoActTip && !mIsControlledMode())
			{
				mShowNoActTip = true;
				OnUpdateNoActTip.Call(true);
			}
		}

		public void HideNoActTip()
		{
			if(mShowNoActTip)
			{
				mShowNoActTip = false;
				OnUpdateNoActTip.Call(false);
			}
		}

        /// <summary>
        /// Used when FinishPerformAction runs with an empty queue. hideCheats is forced true first
        /// because UnhideButtons does nothing unless it is set, so the buttons and TopPanel clicks
        /// are restored.
        /// </summary>
        private void RestoreShowView()
        {
            mProcessing = false;
            OnActionFinished.Call();

            OnNeedUpdate();
            mActionInFinishState = false;
            OnUserTurn.Call();
            hideCheats = true;
            UnhideButtons();
        }
    }
}
