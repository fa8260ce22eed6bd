/*
 * Shows one selectable target card, or an invite-friend button when there is no target. Init must
 * receive the presenter before ShowData runs. ShowData fills the labels, binds the bot drawer,
 * loads the photo, sets colours by index and registers the drawer with the presenter. Click
 * disables further clicks, raises OnSelectAnimStart, plays the select animation and passes the
 * index to the click callback; SelectAnimEnd raises OnSelectAnimEnd.
 */
using UnityEngine;
using System;
using ShowLogic;

[ExecuteInEditMode]
public class TargetChooseInfo : MonoBehaviour {
	
	public UILabel nameLabel;
	public UILabel silverLabel;
	public UILabel expLabel;
	public UILabel levelLabel;
	public UITexture photo;
	public PhotoLoader photoLoader;
	public botDrawerSystem.PlayerBotDrawer targetDrawer;
	public Color[] chairColors = new Color[]{
		new Color32(225,105,255,255),
		new Color32( 94,255, 36,255),
		new Color32(255, 65, 15,255)
	};
	public Color[] ribbonColors = new Color[]{
		new Color32( 13,115,191,255),
		new Color32(  0,150, 73,255),
		new Color32(214, 33, 40,255)
	};
	public GameObject interactZone;
	public TargetSelectStarsDrawer starsDrawer;
	public UILabel difficultyLabel;
	public UISprite panelBack;
	public UnityEngine.Animation selectAnim;
	public GameObject infoRoot;
	public GameObject inviteFriendButton;
	/// <summary>
	/// These keys are indexed by the card index, so ShowData accepts only indices 0 to 2.
	/// </summary>
	string[] _difficultyKeys = new string[] {
		"ET_EASY",
		"ET_MEDIUM",
		"ET_HARD"
	};
	public UISprite ribbonSprite;
	
	bool _inited = false;
	int _index;
	public int index { get { return _index; } }
	Action<int> _onClick;
	
	public event Action<TargetChooseInfo> OnSelectAnimStart;
	public event Action<TargetChooseInfo> OnSelectAnimEnd;
	
	TargetSelectPresenter mShowPresenter;
	
	Player bindedPlayer;
	
	public void Init(TargetSelectPresenter showPresenter) {
		mShowPresenter = showPresenter;
	}
	
	public void ShowData (TVShowTarget a_target, int a_index, Action<int> a_onClick){
		
		gameObject.SetActive(true);
		Hide ( a_target == null );
		inviteFriendButton.SetActive(a_target == null);
		
		if ( a_target != null ) {
			_index = a_index;
			_onClick = a_onClick;
			
			
			nameLabel.text = a_target.playerInfo.name;
			levelLabel.text = a_target.playerInfo.level.ToString();
			
			// A profit of zero or less shows as "?", while 40 silver shows as "+40".
			if ( a_target.profit.silver > 0 ) {
				silverLabel.text = "+" + a_target.profit.silver.ToString();
			} else {
				silverLabel.text = "?";
			}
			if ( a_target.profit.exp > 0 ) {
				expLabel.text = "+" + a_target.profit.exp.ToString();
			} else {
				expLabel.text = "?";
			}

			difficultyLabel.text = Singleton<FCLocalization>.instance.GetStr(_difficultyKeys[a_index]);
			// The drawer is rebound only when the player object changes, so repeated refreshes
			// keep the current binding.
			if ( a_target.playerInfo != bindedPlayer ) {
				targetDrawer.BindPlayer( a_target.playerInfo );
				bindedPlayer = a_target.playerInfo;
			}
			interactZone.SetActive(true);
			// Index 0 draws one star and index 2 draws three.
			starsDrawer.DrawStart( _index+1 );
			
			photoLoader.LoadPhoto(a_target.playerInfo.photoUrl, a_target.playerInfo.sex ? 0 : 1, null);
			
			UpdateCollors();
			_inited = true;
			
			mShowPresenter.TryToRegisterLoadableObject( targetDrawer );
		}
	}
	void UpdateCollors () {
		ribbonSprite.color = ribbonColors[_index];
		if ( panelBack != null ) {
			panelBack.color = chairColors[_index];
		}
	}
	
	void Hide (bool a_value) {
		interactZone.gameObject.SetActive(!a_value);
		targetDrawer.gameObject.SetActive(!a_value);
		infoRoot.SetActive( !a_value );
	}
	
	public void Reset () {
		// A card that was never filled with a target is left as it is.
		if ( _inited ) {
			targetDrawer.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}
	
	public void OpenIviteWindow()
	{
		winSystem.WinHelper.ShowInviteWindow(null);
	}

	public botDrawerSystem.PlayerBotDrawer GetBotDrawer() {
		return targetDrawer;
	}

	public void Click () {
		// The interact zone is turned off at once so a second tap cannot select again.
		interactZone.SetActive (false);
		SaveCalls.Call(OnSelectAnimStart,this);
		// Without an animation the end event fires immediately; either way the click callback runs
		// right after this, not after the animation.
		if ( selectAnim == null ) {
			SelectAnimEnd();
		} else {		
			selectAnim.Play();
		}
		SaveCalls.Call(_onClick, _index);
	}
	
	public void SelectAnimEnd() {
		SaveCalls.Call(OnSelectAnimEnd, this);
	}
}
