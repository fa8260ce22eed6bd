/*
 * Coordinates the house rooms, each held as a RoomPair of a Room and its clickable preview. Init
 * creates the shared HSPresenter and CraftPresenter and wires rooms, previews and slot drawers;
 * SetPlayerData then loads one player's items and refreshes the previews, so it must come after
 * Init. Clicking an unlocked preview enters its room: the camera zooms in, the presenter switches
 * room, the camera scrolls to any ready craft, and OnRoomEnter fires. ClearCurrentRoom reverses
 * this. The class also counts pending slot drawings to raise onLoaded, recomputes the design total
 * on changes, and shows a help hint after 3 s at the house view.
 */
using System;
using UnityEngine;
using QuestHelp;
using House.Shop;
using winSystem;

namespace House
{
	public class RoomsController : MonoBehaviour, ILoadable 
	{	
		[Serializable]
		public struct RoomPair
		{
			public Room room;
			public RoomPreview preview;
		}

		public event System.Action OnRoomEnter;
		public event System.Action OnRoomExit;
		public event System.Action<ILoadable> onLoaded;

		/// <summary>
		/// Number of slot drawings still pending; counted up in InitRoomSlotDrawerCallbacks and
		/// down in RoomSlotsDrawFinished.
		/// </summary>
		int mRoomSlotsToLoadCounter;

		public RoomPair[] rooms;
		public House.Shop.HSPresenter presenter{get{return mPresenter;}}
		public HouseCamera houseCamera;
		public GameObject wardrobe;

		public string currentRoomName
		{
			get
			{
				if(hasActiveRoom)
				{
					return rooms[mActiveRoom].room.roomType.ToString();
				}
				return string.Empty;
			}
		}

		public bool inProgress
		{
			get
			{
				return mRoomSlotsToLoadCounter != 0;
			}
		}

		House.Shop.HSPresenter mPresenter;
		PlayerHouseInfo mHouse;
		/// <summary>
		/// Index into rooms of the entered room; -1 means none.
		/// </summary>
		int mActiveRoom;
		bool mShopClosing;
		Player mOwner;
		CraftPresenter mCraftPresenter;
		/// <summary>
		/// Last index passed to SetActiveRoomIndex, including -1.
		/// </summary>
		int mRoomIdCache = -1;
		
		//params
		public UIButton slotEditButtonPrefab;
		public CraftButtonView craftButtonPrefab;
		public PopUpHint comingSoonHintPrefab;

		public void Init(HSModel model)
		{
			mCraftPresenter = new CraftPresenter();
			mPresenter = new HSPresenter(model);
			mPresenter.OnSlotSelected += OnRoomSlotEditButtonClicked;
			mPresenter.OnShopDeactivated += DisableShopMode;

			mHouse = new PlayerHouseInfo();
			RoomsInitParams initParams;
			initParams = new RoomsInitParams();

			//Preview hint
			houseHelpHint.SetActive(false);

			// The design total is refreshed when the model changes and when user resources change.
			model.OnStateChanged += OnItemTried;
			Singleton<User>.instance.OnResourcesChange += OnItemTried;

			//InitParams
			initParams.craftButtonPrefab = craftButtonPrefab;
			initParams.presenter = mPresenter;
			initParams.slotEditButtonPrefab = slotEditButtonPrefab;


			//Init rooms
			mRoomSlotsToLoadCounter = 0;
			foreach (RoomPair pair in rooms)
			{
				pair.room.Init(initParams, mCraftPresenter);
				pair.preview.Init(pair.room.roomType);

				pair.room.OnRoomViewClick += DisableShopMode;
				pair.preview.OnPreviewClicked += OnPreviewClicked;

				InitRoomSlotDrawerCallbacks(pair);
			}

			//Check for craft shortcut launcher
			SingleSceneBehaviour<SceneLoader>.instance.OnSceneLoadingComplete += CollectCraftShortcutLauncher;

			SetHintTimer();
		}

		public void SetPlayerData(Player owner, bool isUser)
		{
			mOwner = owner;
		
			// && binds tighter than ||, so the room is cleared when an active room has a negative
			// cache, or when the cached index is not an unlocked room of the new owner; a cache of
			// -1 always clears.
			if (hasActiveRoom && mRoomIdCache < 0 || 
				!CheckRoomAvailability(mRoomIdCache))
			{
				ClearCurrentRoom(true);
			}

			mPresenter.Reset(owner.GetAllEquiped(), owner.GetAllInventory(), isUser);

			if (hasActiveRoom)
			{
				// Keeps the presenter on the same room type for the new owner.
				mPresenter.SetCurrentRoom(mHouse.GetRoom(rooms[mActiveRoom].room.roomType));
			}

			OnItemTried();
			UpdatePreviews();
		}

		void OnDestroy()
		{
			mPresenter.model.OnStateChanged -= OnItemTried;
			Singleton<User>.instance.OnResourcesChange -= OnItemTried;

			Singleton<Timer>.instance.Remove(ShowHelpHint);
		}

		bool hasActiveRoom
		{
			get
			{
				return mActiveRoom >= 0;
			}
		}

		void OnPreviewClicked(RoomPreview preview)
		{
			// Preview clicks are ignored while inside a room.
			if (hasActiveRoom)
			{
				return;
			}

			int index = FindPair(preview);

			var roomType = rooms[index].room.roomType;

			Singleton<Timer>.instance.Remove(ShowHelpHint);
			houseHelpHint.SetActive(false);

			// An unlocked room is entered. For a locked room, the user's own house with a defined
			// type opens the unlock window; any other case shows a "coming soon" popup at the
			// mouse. Both locked paths restart the hint timer and reset the camera.
			if (mOwner.playerHouse.IsUnlocked(roomType))
			{
				SetCurrentRoom(index);
			}
			else
			{	
				if (mPresenter.IsUser() && roomType != PlayerRoom.E_RoomTypes.Undefined)
				{
					SetHintTimer();
					//open some magic window with unlocking room
					WinHelper.ShowRoomUnlockWindow(roomType, Singleton<User>.instance.playerData.playerHouse.GetRoomInfo(roomType));
					houseCamera.Reset();
				}
				else
				{
					SetHintTimer();

					Vector3 ms = Input.mousePosition;
					PopUpHint hint = GameObjectUtils.AddChild(gameObject, comingSoonHintPrefab, true, false);
					Vector3 hintPos = Camera.main.ScreenToWorldPoint(ms);
					hint.transform.position = hintPos;
					hint.ShowMessage(Singleton<FCLocalization>.instance.GetStr("ET_WILL_BE_AVAILABLE_SOON"), ClearNotifications);
					houseCamera.Reset();
				}
			}
		}

		void OnRoomSlotEditButtonClicked()
		{
			// The camera scrolls to the child of the room whose name matches the selected slot
			// enum value.
			houseCamera.ScrollToRoomSlot(mPresenter.choosedSlot.ToString(), rooms[mActiveRoom].room.transform);
		}

		void SetCurrentRoom(int index)
		{
			Singleton<Timer>.instance.Remove(ShowHelpHint);
			
			// The index must be set first, because the lines below read rooms[mActiveRoom].
			SetActiveRoomIndex(index);
			RoomPreview preview = rooms[mActiveRoom].preview;
			// The preview's collider bounds define the camera framing; the preview is then hidden
			// while inside the room.
			houseCamera.SetRestrictions(preview.colliderInstance.bounds);
			
			preview.gameObject.SetActive(false);
			var room = mHouse.GetRoom(rooms[mActiveRoom].room.roomType);

			SendKitchenQuestTrack(rooms[mActiveRoom].room.roomType);

			mPresenter.SetCurrentRoom(room);

			Room currentRoom = rooms[mActiveRoom].room;

			// When a slot has a finished craft, the camera scrolls to it once the zoom-in raises
			// RoomOpened.
			if (!StringUtils.IsEmptyOrZero(currentRoom.GetCraftMachineName()))
			{
				houseCamera.ScrollToCraft(currentRoom.GetCraftMachineName(), currentRoom.transform);
			}

			OnItemTried();
			SaveCalls.Call(OnRoomEnter);
		}

		/// <summary>
		/// resetting true clears the presenter entirely; false only leaves the room. Returns
		/// whether a room was open.
		/// </summary>
		public bool ClearCurrentRoom(bool resetting)
		{
			if (hasActiveRoom)
			{
				houseCamera.Reset();

				rooms[mActiveRoom].preview.gameObject.SetActive(true);
				SetActiveRoomIndex(-1);

				if (resetting)
				{
					mPresenter.Reset();
				}
				else
				{
					mPresenter.ClearCurrentRoom();
				}
				if (!Singleton<Timer>.instance.HasCallback(ShowHelpHint))
				{
					Singleton<Timer>.instance.AddDelayCall(ShowHelpHint, 3f);
				}

				SaveCalls.Call(OnRoomExit);
				return true;
			}
			
			return false;
		}
		
		///Runs only by Clan House event
		public void OpenPlayersRoom(PlayerRoom.E_RoomTypes type)
		{
			if(!hasActiveRoom)
			{
				if(GetRoomIndexByType(type) >= 0)
				{
					SetCurrentRoom(GetRoomIndexByType(type));
				}
			}
		}
		
		public RoomPair GetRoomPairByType(PlayerRoom.E_RoomTypes type)
		{
			for (int i = 0; i < rooms.Length; i++)
			{
				if(rooms[i].preview.roomType == type)
				{
					return rooms[i];
				}
			}
			// Thrown when no preview has the requested type.
			throw new Exception("Unknown room type");
		}

		/// <summary>
		/// Does nothing for another player's house or without a top panel. Otherwise it sums the
		/// flat bonuses, then adds the ceiling of the summed percent of that sum: 40 with 15% gives
		/// 40 + 6 = 46, and 10 with 25% gives 10 + 3 = 13.
		/// </summary>
		void OnItemTried()
		{
			if(!mPresenter.IsUser() || topPanelDesign == null)
			{
				return;
			}

			int designSum = 0;
			float designPrecent = 0f;
			for (int i = 0; i < rooms.Length; i++)
			{
				designSum += rooms[i].room.GetCurrentBonusValue().Key;
				designPrecent += rooms[i].room.GetCurrentBonusValue().Value;
			}

			designSum += (int)Math.Ceiling((designSum * designPrecent / 100f));

			topPanelDesign.tryedDesign = designSum;
		}

		int GetRoomIndexByType(PlayerRoom.E_RoomTypes type)
		{
			for (int i = 0; i < rooms.Length; i++)
			{
				if(rooms[i].preview.roomType == type)
				{
					return i;
				}
			}
			
			return -1;
		}

		void SetActiveRoomIndex(int index)
		{
			// Both fields change together, and only when the index differs.
			if (mActiveRoom == index)
			{
				return;
			}
			mRoomIdCache = index;
			mActiveRoom = index;
		}

		/// <summary>
		/// Matches either the room or the preview of a pair; -1 when neither matches.
		/// </summary>
		int FindPair(UnityEngine.Object obj)
		{
			for (int i = 0; i < rooms.Length; i++)
			{
				if (rooms[i].room == obj || rooms[i].preview == obj)
				{
					return i;
				}
			}

			return -1;
		}
		
		private void ClearNotifications(PopUpHint hint)
		{
			Destroy(hint.gameObject);
		}

		#region HelpHint
		public GameObject houseHelpHint;

		void ShowHelpHint()
		{
			houseHelpHint.SetActive(true);
		}

		/// <summary>
		/// Always leaves one 3 s delay pending, so the hint appears 3 s after the most recent call.
		/// </summary>
		void SetHintTimer()
		{
			if (!Singleton<Timer>.instance.HasCallback(ShowHelpHint))
			{
				Singleton<Timer>.instance.AddDelayCall(ShowHelpHint, 3f);
			}
			else
			{
				Singleton<Timer>.instance.Remove(ShowHelpHint);
				Singleton<Timer>.instance.AddDelayCall(ShowHelpHint, 3f);
			}
		}

		#endregion

		/// <summary>
		/// Runs on a tap outside the slots and when the shop deactivates; a slot is deselected only
		/// while one is being edited.
		/// </summary>
		void DisableShopMode()
		{
			if(mPresenter.state == HSPresenter.EState.EditingSlot)
			{
				mPresenter.DeselectSlot();
			}

			OnItemTried();
		}
		
		void SendKitchenQuestTrack(PlayerRoom.E_RoomTypes type)
		{
			//Kitchen quest
			if (mPresenter.IsUser() && type == PlayerRoom.E_RoomTypes.Kitchen)
			{
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.taskHomeVisitKitchen);
			}
		}

		private void UpdatePreviews()
		{
			for (int i = 0; i < rooms.Length; i++)
			{
				rooms[i].preview.UpdatePreview(mOwner);
			}
		}

		public TopPanelDesignWithBonusComponent topPanelDesign;

		void InitRoomSlotDrawerCallbacks(RoomPair pair)
		{
			foreach (var s in pair.room.slots)
			{
				// Only slots that already hold an item at Init are counted and subscribed; with
				// none, the counter stays 0 and this path never raises onLoaded.
				if (s.itemIsSet)
				{
					mRoomSlotsToLoadCounter++;
					s.drawer.OnDrawFinished += this.RoomSlotsDrawFinished;
				}
			}
		}

		void RoomSlotsDrawFinished()
		{
			mRoomSlotsToLoadCounter--;
			if (mRoomSlotsToLoadCounter == 0)
			{
				// onLoaded is raised when the last counted drawing finishes.
				SaveCalls.Call(onLoaded, this);
			}
		}

		void CollectCraftShortcutLauncher()
		{
			// The shortcut runs only when the user has a completed craft, no QHManager run is in
			// progress, and the house is the user's own.
			if (!Singleton<User>.instance.craft.hasCompletedCraft || 
				ResourceSingletonBehaviour<QHManager>.instance.inProgress || 
				!mPresenter.IsUser())
			{
				return;
			}

			ResourceSingletonBehaviour<QHManager>.instance.RunShortcut(0, "house/take_ready_craft");
		}

		/// <summary>
		/// False for an index outside rooms; otherwise reports whether the owner's house has the
		/// room at mRoomIdCache unlocked.
		/// </summary>
		bool CheckRoomAvailability(int id)
		{
			if (id < 0 || id > rooms.Length - 1)
			{
				return false;
			}

			var roomType = rooms[mRoomIdCache].room.roomType;

			return mOwner.playerHouse.IsUnlocked(roomType);
		}
	}
}
