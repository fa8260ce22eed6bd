/*
 * Shows a player's look. Awake places a bot drawer under the container on this object's layer, and
 * SetPlayer or UpdateView bind the drawer to a private copy of the player.
 */
using botDrawerSystem;
using UnityEngine;

public class NewPlayerView : MonoBehaviour {
	public PlayerBotDrawer botDrawerPrefab;
	public GameObject botDrawerContainer;
	public tk2dSprite backSprite;

	private PlayerBotDrawer mBotDrawer;
	private Player mPlayer;

    void Awake() {
        mBotDrawer = GameObjectUtils.AddChild<PlayerBotDrawer>(botDrawerContainer, botDrawerPrefab, true, false);
        GameObjectUtils.SetLayerRecursively(mBotDrawer.transform, gameObject.layer);
    }
    
    public Player player {get {return mPlayer;}}
    public PlayerBotDrawer drawer {get {return mBotDrawer;}}

    public void Init(string backSpriteName) {
        backSprite.SetSprite(backSpriteName);
    }

	public void SetPlayer(Player newPlayer) {
        // Cloned so that later edits by the caller stay out of view until SetPlayer is called
        // again.
        mPlayer = newPlayer.Clone();        
        UpdateBot();
	}

	public void UpdateView(string backSpriteName, int [] view) {
        // Edits the clone, so SetPlayer must have run first.
        mPlayer.SetEquipedItems(view);
        
        backSprite.SetSprite(backSpriteName);

        UpdateBot();
	}

    private void UpdateBot() {
        mBotDrawer.BindPlayer(mPlayer);
    }
}
