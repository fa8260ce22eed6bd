/*
 * Drives a fixed sequence of first-session character creation prompts through a single shared
 * dialog. A lazily created singleton holds a state that moves Start, OrganShop, ClothShop,
 * Finished, and each Enter method shows the dialog only when the state matches its own step. A
 * click on the dialog background closes the window and advances the state, so the next matching
 * Enter call is the one that shows it again. The message property picks the localized text for the
 * current step.
 */
using System;

public class CharacterCreationPresenter : winSystem.IFirstSessionDialogPresenter {
	private static CharacterCreationPresenter sInstance = null;

    private winSystem.FirstSessionInfo mWinInfo;
	/// <summary>
	/// Starts at Start and only ToNextState changes it, always moving forward.
	/// </summary>
	private E_State mState;

	private CharacterCreationPresenter() {
		this.mState = E_State.Start;
		this.mWinInfo = new winSystem.FirstSessionInfo (this);
	}

	/// <summary>
	/// The first read builds the instance and later reads return the same one, so the step reached
	/// is kept across scene changes.
	/// </summary>
	public static CharacterCreationPresenter instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new CharacterCreationPresenter ();
			}
			return sInstance;
		}
	}

	public void StartCharacterCreation() {
		// A call in any other state does nothing. For example, after the first background click
		// the state is OrganShop, so calling StartCharacterCreation again shows nothing.
		if (this.mState != E_State.Start)
			return;

        Singleton<winSystem.WinManager>.instance.ShowWindow (this.mWinInfo);
	}

	public void EnterOrganShop() {
		if (this.mState != E_State.OrganShop)
			return;

        Singleton<winSystem.WinManager>.instance.ShowWindow (this.mWinInfo);
	}

	public void EnterClothShop() {
		if (this.mState != E_State.ClothShop)
			return;

        Singleton<winSystem.WinManager>.instance.ShowWindow (this.mWinInfo);
	}

	public void FSDialogClosed() {
	}

	private void ToNextState() {
		// Finished has no case, so further calls leave it at Finished and every Enter method stays
		// silent from then on.
		switch(this.mState) {
			case E_State.Start: { this.mState = E_State.OrganShop; break; }
			case E_State.OrganShop: { this.mState = E_State.ClothShop; break; }
			case E_State.ClothShop: { this.mState = E_State.Finished; break; }
		}
	}

	private enum E_State {
		Start,
		OrganShop,
		ClothShop,
		Finished
	}

    #region IFirstSessionDialogPresenter
    /// <summary>
    /// Every flag in this region returns false whatever the state.
    /// </summary>
    public bool closeWindow
    {
        get{ return false; }
    }

    public bool showChooseAvatar
    {
        get{ return false; }
	}

    public bool showButtons
	{
        get{ return false; }
	}

    public bool showNotNowButton
	{
        get{ return false; }
	}

    public bool showSupportButton
    {
        get{ return false; }
	}

    public bool showExtendedDialog
	{
        get{ return false; }
	}

    public bool loadingState
	{
        get{ return false; }
	}

    public event Action OnStateUpdated;

    public string message
	{
        get
        {
            switch(this.mState)
            {
                case E_State.Start: 
                {
                    return Singleton<FCLocalization>.instance.GetStr("ET_CHAR_CREATE_START");
                }
                case E_State.OrganShop:
                {
                    // The key gets the suffix _M when the player's sex flag is true and _F
                    // otherwise.
                    return Singleton<FCLocalization>.instance.GetStr("ET_CHAR_CREATE_SALON" + (Singleton<User>.instance.playerData.sex == true ? "_M" : "_F"));

                }
                case E_State.ClothShop:
                {
                    return Singleton<FCLocalization>.instance.GetStr("ET_CHAR_CREATE_SHOP");
                }
            }
            // Reached only in the Finished state.
            return string.Empty;
        }
	}
    #endregion

    #region IChooseAvatarListener implementation

    public void OnClickNotNow()
    {        
    }

    public void OnClickLogin()
    {
    }

    public void ChooseAvatarOnClickLogin()
    {
    }

    public void ChooseAvatarOnChooseSex(bool isMale)
    {
    }
    #endregion

    #region IMessageDialogListener implementation

    public void OnClickBackground()
    {
        // The window is closed first. After the state change, the state names the step whose Enter
        // method will show the dialog next.
        Singleton<winSystem.WinManager>.instance.CloseWindow(winSystem.BaseWindow.EType.FirstSessionDialog);
		this.ToNextState();
    }
    #endregion
}
