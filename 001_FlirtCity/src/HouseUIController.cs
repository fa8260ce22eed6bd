/*
 * Shows and hides the house screen's buttons and panels according to whose house is shown and
 * where the player is. Two fields decide this: the owner type, set by SetOwner, and a state of
 * Main, InRoom or EditMode. Room enter and exit events from the rooms controller change that
 * state, and so do shop activation events from the presenter. Each change recomputes every
 * visibility flag in UpdateAll and asks the button grid to reposition. Init must run before any of
 * these events can arrive.
 */
using UnityEngine;
using House;
using House.Shop;

public class HouseUIController : MonoBehaviour 
{
	public enum E_OwnerType
	{
		User,
		Friend,
		SpecialPlayer
	}

	enum E_State
	{
		Main,
		InRoom,
		EditMode
	}

	public GameObject		friendsPanel;

	public GameObject		friendPanelButton;
	public GameObject		storageButton;
	public GameObject		editButton;
	public GameObject		toHomeButton;
	public GameObject		wishButtons;
	public GameObject		helpButtons;
	public Collider			wardrobe;
	public GameObject		wardrobeLabel;
	public GameObject		friendDesignPanel;
	public GameObject		achivementPanel;

	public UILabel			editButtonLabel;

	public TopPanelTable	buttonsGrid;
	public	HouseTopPanel	topPanel;

	RoomsController			mRoomsController;
	HSPresenter				mShopPresenter;
	E_OwnerType				_owner;

	E_State					_state;

	public void	Init(RoomsController roomsController)
	{
		mRoomsController = roomsController;
		mRoomsController.OnRoomEnter += EnterRoom;
		mRoomsController.OnRoomExit  += ExitFromRoom;
		mShopPresenter = roomsController.presenter;
		mShopPresenter.OnShopActivated += EnterEditMode;
		mShopPresenter.OnShopDeactivated += ExitEditMode;
	}

	void OnDestroy()
	{
		// The subscriptions exist only after Init, which also sets mRoomsController.
		if (mRoomsController != null)
		{
			mRoomsController.OnRoomEnter -= EnterRoom;
			mRoomsController.OnRoomExit  -= ExitFromRoom;
			mShopPresenter.OnShopActivated -= EnterEditMode;
			mShopPresenter.OnShopDeactivated -= ExitEditMode;
		}
	}

	void	UpdateAll()
	{
		// && binds tighter than ||, so this is true for a friend's house in any state, or the
		// user's own house in Main.
		bool	inMainOwnerState		= (_owner == E_OwnerType.Friend ||
											_owner == E_OwnerType.User && _state == E_State.Main);
		bool	inFriendHosueState		= (_owner == E_OwnerType.User && _state == E_State.InRoom);
		bool	canEditState			= (_owner == E_OwnerType.User && _state != E_State.Main);
		if (canEditState)
		{
			// Edit button label: InRoom gives ET_EDITOR and EditMode gives ET_TOHOME.
			string	editorLabelStrId	= (_state == E_State.InRoom) ? "ET_EDITOR" : "ET_TOHOME";
			editButtonLabel.text = Singleton<FCLocalization>.instance.GetStr(editorLabelStrId);

		}

		bool	inWishState		= (_owner == E_OwnerType.User && _state != E_State.EditMode);
		bool	wardrobeState	= (_owner == E_OwnerType.User && _state != E_State.EditMode);
		bool	fromHomeState	= (_owner == E_OwnerType.Friend);
		bool	fHelpState		= (_owner == E_OwnerType.Friend);
		// For example, owner SpecialPlayer shows only the friend design and achievement panels,
		// because the help and to-home buttons need Friend and the rest need User.
		bool	commonState		= (_owner != E_OwnerType.User);
		bool	CommonHostState		= (_owner != E_OwnerType.User);

		friendsPanel	.SetActive(inMainOwnerState);
		friendPanelButton.SetActive(inMainOwnerState);
		storageButton	.SetActive(inFriendHosueState);
		editButton		.SetActive(canEditState);
		wishButtons		.SetActive(inWishState);
		wardrobe.enabled = wardrobeState;
		wardrobeLabel	.SetActive(wardrobeState);
		toHomeButton	.SetActive(fromHomeState);
		helpButtons		.SetActive(fHelpState);
		friendDesignPanel.SetActive(commonState);
		achivementPanel.SetActive(CommonHostState);
		buttonsGrid.repositionNow = true;
	}

	public	void	SetOwner(E_OwnerType owner)
	{
		_owner = owner;
		UpdateAll();
	}

	void	EnterRoom()
	{
		_state = E_State.InRoom;
		UpdateAll();
	}

	void	ExitFromRoom()
	{
		_state = E_State.Main;
		UpdateAll();
	}

	void EnterEditMode()
	{
		topPanel.EnterEditMode();
		_state = E_State.EditMode;
		UpdateAll();
	}

	void	ExitEditMode()
	{
		topPanel.ExitEditMode();
		_state = E_State.InRoom;
		UpdateAll();
	}
}
