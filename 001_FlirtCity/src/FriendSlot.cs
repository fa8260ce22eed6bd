/*
 * A slot widget in the friends panel that shows one entry: a player (the user or a friend), an
 * invitable contact, or nothing. SetData stores an SData value, starts the photo load, then
 * UpdateState turns child objects and labels on or off from the data's state. SData is a struct
 * whose state is recomputed from its fields whenever visiting changes, and its CompareTo sorts
 * entries by descending priority. UpdateState reads _frameTint, which Awake fills, to tint player
 * slots. Clicks are passed on through onClickHandler.
 */
using System;
using UnityEngine;
using FlirtCity.Appearance;

public class FriendSlot : MonoBehaviour
{
	public Transform 		mainContent;
	public GameObject		levelContent;
	public GameObject 		addButtonContent;
	public GameObject		emptyContent;
	public GameObject		visitContent;
	public GameObject		meContent;
	public GameObject 		photoContent;
	public UIWidget			visitBounds;
	public GameObject		selectHighlight;
	public UILabel			bottomLabel;
	public UILabel			levelLabel;	
	public PhotoLoader 		photoLoader;
	public UISprite 		frameSprite;
	public UILabel			indexLabel;

	public event Action<FriendSlot>		onClickHandler;
	
	SData 					m_Data;
	int         			_index;
	
	UIButton    			_button;

	Color[]					_frameTint;

	public SData data { 
		get { return m_Data; } 
	}
	
	/// <summary>
	/// The photo fallback depends on the entry: the player's sex picks the male or female
	/// placeholder, and any entry without a player uses the generic user placeholder.
	/// </summary>
	public void SetData(SData a_data, int a_index = 0)
	{
		_button   = gameObject.GetComponent<UIButton>();
		
		string     photoUrl    = a_data.GetPhotoUrl(); 
		_index     = a_index;
		m_Data     = a_data;
		
		if (m_Data.player != null)
		{
			photoLoader.LoadPhoto(photoUrl, m_Data.player.sex ? PhotoLoader.PHOTO_MALE : PhotoLoader.PHOTO_FEMALE);
		}
		else 
		{
			photoLoader.LoadPhoto(photoUrl, PhotoLoader.PHOTO_USER);
		}
		
		UpdateState();
	}
	
	public void SetIsVisiting(bool value)
	{
		// m_Data is a struct field, so this changes the stored value in place. Calling SetVisiting
		// on the copy returned by the data property would change nothing here.
		m_Data.SetVisiting(value);
		
		UpdateState();
	}
	
	public bool IsPlayer(Player a_tryPlayer)
	{
		return m_Data.player == a_tryPlayer;
	}
	
	void UpdateState()
	{
		// A visiting slot shifts its main content by the height of visitBounds. Every other state
		// puts it back at 0.
		float visitPosY = m_Data.state == SData.EState.Visiting ? visitBounds.height : 0.0f;

		TransformUtils.SetPosY(mainContent, visitPosY);
		
		visitContent.SetActive(m_Data.state == SData.EState.Visiting);
		
		selectHighlight.SetActive(m_Data.state == SData.EState.Visiting);
		
		emptyContent.SetActive(m_Data.state == SData.EState.Empty);
		
		photoContent.SetActive(m_Data.state != SData.EState.Empty);
		
		frameSprite.gameObject.SetActive(m_Data.state != SData.EState.Empty);
		
		if (m_Data.player != null)
		{
			levelContent.SetActive(true);

			levelLabel.text = m_Data.player.level.ToString();
			
			addButtonContent.SetActive(false);

			indexLabel.gameObject.SetActive(true);
			indexLabel.text = (_index + 1).ToString();
			// Indices past the end of the tint table keep the button's current default color. For
			// example, with three tints the fourth slot (index 3) is not tinted.
			if (_index < _frameTint.Length) 
			{
				_button.defaultColor = _frameTint[_index];
			}
			
			bottomLabel.text = m_Data.player.name;
			
			// The user's own slot hides the name label and shows meContent in its place.
			bottomLabel.gameObject.SetActive(!m_Data.isUser);
			
			meContent.SetActive(m_Data.isUser);
		}
		else 
		{
			// Invite and empty slots show the add button and a localized invite caption instead of
			// the level and index.
			indexLabel.gameObject.SetActive(false);
			levelContent.SetActive(false);
			addButtonContent.SetActive(true);

			bottomLabel.text = Singleton<FCLocalization>.instance.GetStr("ET_INVITE_INVITE");
		}
	}
	
	void OnClick()
	{
		SaveCalls.Call(onClickHandler, this);
	}

	void Awake()
	{
		_frameTint = AppearanceThemeFactory.GetCurrentFriendSlotTheme().GetFrameTint();
		labelTheme.ConfigureLabel(bottomLabel);
	}

	ILabelTheme labelTheme { get { return AppearanceThemeFactory.GetCurrentLabelTheme(); } }

	public struct SData : IComparable<SData>
	{
		public enum EState {
			Undefined,
			Empty,
			Normal,
			Visiting,
			Invite,
		}
		
		EState m_State;
		
		/// <summary>
		/// The state is derived from the fields assigned just above, so it must be computed last.
		/// </summary>
		public SData(Player aPlayer, Social.SNInviteFriend aInviteFriend, bool aIsUser = false) : this()
		{
			player       = aPlayer;
			inviteFriend = aInviteFriend;
			isUser       = aIsUser;
			isVisiting   = false;
			m_State      = EState.Undefined;
			
			m_State      = determinateState();
		}
		
		public Player player {
			get; private set;
		}
		
		public Social.SNInviteFriend inviteFriend {
			get; private set;
		}
		
		public bool isUser {
			get; private set;
		}
		
		public bool isVisiting {
			get; private set;
		}
		
		public EState state {
			get { return m_State; }
		}

		public void SetVisiting(bool value)
		{
			isVisiting = value;  
			m_State    = determinateState(); 
		}
		
		public string GetPhotoUrl()
		{
			if (player != null)
				return player.photoUrl;
			
			if (inviteFriend != null)
				return inviteFriend.photoUrl;
			
			return null;
		}
		
		/// <summary>
		/// The arguments are compared in reverse so that sorting is descending. Priorities: a level
		/// 5 player gives 5000, an invite gives 1, an empty entry gives 0. List.Sort then puts
		/// players first by level, then invites, then empty entries.
		/// </summary>
		public int CompareTo(SData other)
		{
			return other.priority.CompareTo(priority);    
		}
		
		int priority {
			get
			{
				int res = 0;
				
				if (player != null)
					res += player.level * 1000;
				
				if (inviteFriend != null)
					res += 1;
				
				return res;
			}
		}
		
		/// <summary>
		/// Visiting wins over everything else. Next comes having a player, then having an invite;
		/// with neither, the slot is empty.
		/// </summary>
		EState determinateState()
		{
			if (isVisiting)
				return EState.Visiting;
			
			if (player != null)
				return EState.Normal;
			
			if (inviteFriend != null)
				return EState.Invite;
			
			return EState.Empty;
		}
	}
}
