/*
 * Runs the house scene: Awake wires the hint pool, the room and shop parts, the UI controller and
 * drop items. Once the scene has loaded, the scene teleporter may restore saved history through
 * ApplyState; if it restores nothing, a friends-panel controller is created with no visit target.
 * That controller calls onMoveToPlayer, and ShowHouseForOwner then switches the view between the
 * user's own house, a friend's house and a special owner's house, updating drawers, rooms, help
 * buttons and drop items to match. The history state records an open room name, a friend id or the
 * special-owner marker. The pop methods decide whether Back leaves the scene or only steps back
 * inside it.
 */
using System;
using UnityEngine;
using Scene.History;
using FlirtCity.Navigation;
using House;
using SimpleGameLogic;
using DropItems;
using QuestHelp;

public class HouseSceneLogic : ObjectsLoadingManager, ISHObject, IPushableViewController
{
    public HouseButtonBehavier            buttonBehavier;
    public botDrawerSystem.PlayerBotDrawer friendDrawer;
    public botDrawerSystem.UserBotDrawer   userDrawer;
    public HelpButtonsController          helpButtonsController;
    public AchivementsPanelLogic          achivementPanel;
    public FriendsPanel                   friendsPanel;
    public GameObject                     helpHintPoolContainer;
    public FriendHelpInfoPopup            helpHintPrefab;
    public RoomsController                roomsController;
    public House.Shop.HSEditButton        hsEditButton;
    public House.Shop.HSPanel             hsPanel;
    public HouseUIController              houseUIController;
    public FriendDesignPanel              friendDesignPanel;

    public DropItems.House.DIHouseSceneController dropController;

    private HousePanelController m_FriendPanelController;
    public Player friendOwner { get; protected set; }
    private ParentPrefabPool<FriendHelpInfoPopup> mHintPool;

    /// <summary>
    /// Decides both which history state is saved and whether the friend drawer is visible.
    /// </summary>
    private HouseUIController.E_OwnerType _ownerType;
    public const string SPECIAL_OWNER_TARGET_PART = "specialOwner";

    /// <summary>
    /// Static so that the value set by GoToSpecialOwner is still there when the house scene loads
    /// and ApplyState reads it.
    /// </summary>
    private static Player _sSpecialOwner = null;

    /// <summary>
    /// Reset to true after every pop, so that only a back step consumed inside the house keeps the
    /// scene.
    /// </summary>
    private bool mShouldPop = true;

    public event Action OnVisitFriend;

    SHData ISHObject.GetCurrentState()
    {
        if (_ownerType == HouseUIController.E_OwnerType.User)
        {
            // For the user's own house, only an open room is saved; an empty or zero room name
            // gives no state.
            return StringUtils.IsEmptyOrZero(roomsController.currentRoomName) ? null : new SHData(roomsController.currentRoomName);
        }
        if (_ownerType == HouseUIController.E_OwnerType.Friend)
        {
            return new SHData(friendOwner.id);
        }
        // Any other owner type saves the marker, but only while a special owner is set.
        return _sSpecialOwner == null ? null : new SHData(SPECIAL_OWNER_TARGET_PART);
    }

    void ISHObject.ApplyState(SHData a_data, bool a_sceneStart)
    {
        PlayerRoom.E_RoomTypes roomType;
        // The data is tried first as a room type, then as the special-owner marker, and otherwise
        // treated as a friend id.
        if (StringUtils.TryParseEnum(a_data.data, out roomType))
        {
            // A controller with no visit target is created before the room is opened.
            CreateFPConttroller(null);
            roomsController.OpenPlayersRoom(roomType);
        }
        else if (a_data.data == SPECIAL_OWNER_TARGET_PART)
        {
            ShowHouseForOwner(_sSpecialOwner);
        }
        else
        {
            // The friend id is passed to the new panel controller as its visit target.
            CreateFPConttroller(a_data.data);
        }
    }

    private void Awake()
    {
        // The pool must exist before helpButtonsController.Init receives it.
        mHintPool = new ParentPrefabPool<FriendHelpInfoPopup>(helpHintPoolContainer, helpHintPrefab, true, true);
        helpButtonsController.Init(mHintPool);

        roomsController.Init(new House.Shop.HSModelWithServer());
        // The presenter comes from roomsController, so roomsController.Init has to run before
        // these two calls.
        hsPanel.Init(roomsController.presenter);
        hsEditButton.Init(roomsController.presenter);

        houseUIController.Init(roomsController);

        dropController.Init(User.instance.dropItemsData);
    }

    private void ShowHouseForOwner(Player owner)
    {
        // A null owner means the user's own house; otherwise the owner is SpecialPlayer when its
        // id matches _sSpecialOwner and Friend when it does not.
        _ownerType = HouseUIController.E_OwnerType.User;
        if(owner != null)
        {
            if(_sSpecialOwner != null && _sSpecialOwner.id == owner.id)
            {
                _ownerType = HouseUIController.E_OwnerType.SpecialPlayer;
            }
            else
            {
                _ownerType = HouseUIController.E_OwnerType.Friend;
            }
        }
        // Activates the friend drawer's object for non-user owners and hides it for the user.
        CheckUserDrawersState(friendDrawer.gameObject);
        houseUIController.SetOwner(_ownerType);

        if (_ownerType == HouseUIController.E_OwnerType.User)
        {
            friendOwner = null;
            roomsController.SetPlayerData(User.instance.playerData, true);
            // At home, the drop controller receives the user's own systemId.
            dropController.OnFriendVisiting(User.instance.playerData.systemId);
        }
        else
        {
            friendOwner = owner;
            if (_ownerType == HouseUIController.E_OwnerType.Friend)
            {
                helpButtonsController.ShowButtons(friendOwner);
                // Only on the first call, before mainPartFinished is set below, does the friends
                // panel scroll to the visited friend.
                if (!mainPartFinished)
                {
                    friendsPanel.ScrollTo(friendOwner.id, null);
                }
            }
            dropController.OnFriendVisiting(friendOwner.systemId);

            friendDrawer.BindPlayer(friendOwner);
            // CheckUserDrawersState is handed over to run again once the friend drawer reports
            // that drawing has ended.
            friendDrawer.WaitForDrawingEnd(CheckUserDrawersState);
            achivementPanel.ShowAchivements(friendOwner);

            roomsController.SetPlayerData(friendOwner, false);

            SaveCalls.Call(OnVisitFriend);
            friendDesignPanel.ShowData(friendOwner);
        }

        // The first call only activates the user drawer and registers the three loadables;
        // mainPartFinished stops this from repeating.
        if (!mainPartFinished)
        {
            userDrawer.gameObject.SetActive(true);
            RegisterLoadableObject(userDrawer);
            RegisterLoadableObject(friendDrawer);
            RegisterLoadableObject(roomsController);
            mainPartFinished = true;
        }
    }

    private void onMoveToPlayer(string id)
    {
        Player player = null;
        // A null or empty id leaves player null, which shows the user's own house.
        if (!string.IsNullOrEmpty(id))
        {
            player = User.instance.GetFriend(id);
        }

        ShowHouseForOwner(player);
    }

    protected override void OnSceneLoadFinish()
    {
        float defCameraXPos = GameObject.FindGameObjectWithTag("MainCamera").transform.position.x;
        this.MoveCameraToPositionX(defCameraXPos);

        // Returns whether saved history was applied; if none was, a controller with no target is
        // created.
        bool isOpened = SceneTeleporter.instance.OnSceneHistoryObjectLoaded(this);
        if (!isOpened)
        {
            CreateFPConttroller(null);
        }
    }

    public void OnClickBackHome()
    {
        // Relies on CreateFPConttroller having already set m_FriendPanelController.
        m_FriendPanelController.GoHome();
    }

    private void CreateFPConttroller(string a_visitPlayerID)
    {
        this.m_FriendPanelController = new HousePanelController(this.onMoveToPlayer, a_visitPlayerID);
        this.friendsPanel.SetController(this.m_FriendPanelController);
    }

    private void MoveCameraToPositionX(float pos)
    {
        iTween.MoveTo(GameObject.FindGameObjectWithTag("MainCamera"),
                      iTween.Hash("x", pos, "time", 0.3f, "delay", 0, "transition", "easeInOutExpo"));
    }

    private void CheckUserDrawersState(GameObject friendObject)
    {
        bool isUser = _ownerType == HouseUIController.E_OwnerType.User;
        friendObject.SetActive(!isUser);
        if (isUser && friendDrawer != null)
        {
            friendDrawer.Hide();
        }
    }

    public void WillPopCurrensScene()
    {
        QHManager.instance.Stop();
        // The scene stays when either call returns true; ClearCurrentRoom is not called when
        // ToPrevState returns true.
        if (!hsEditButton.ToPrevState() && !roomsController.ClearCurrentRoom(false))
        {
            mShouldPop = true;
        }
        else
            mShouldPop = false;

    }

    public bool ShouldPopCurrentScene()
    {
        return mShouldPop;
    }

    public void DidPopCurrensScene()
    {
        mShouldPop = true;
    }

    public static void GoToSpecialOwner(Player houseOwner)
    {
        // Logs an error and returns without changing _sSpecialOwner when the house scene is
        // already current.
        if (SceneTeleporter.instance.IsCurrentScene(SceneData.E_Name.House))
        {
            Debug.LogError("[HouseSceneLogic] GoToSpecialOwner() already in the scene");
            return;
        }
        _sSpecialOwner = houseOwner;
        // The shortcut ends in the special-owner marker, which ApplyState maps back to
        // _sSpecialOwner.
        SceneTeleporter.instance.GoByShortcut(string.Format("House/{0}", SPECIAL_OWNER_TARGET_PART));
    }

}
