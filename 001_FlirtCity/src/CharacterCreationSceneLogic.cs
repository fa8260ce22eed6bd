/*
 * Sets up the character creation scene. It builds the city backdrop, makes sure the player wears a
 * usable outfit, shows it in NewPlayerView, and then starts the presenter's first prompt once the
 * scene reports it has loaded. Randomize and Customize let the player change the look.
 * CreateCharacter blocks input and raises the appearance-chosen event that
 * CharacterCreationRequests waits for.
 */
using UnityEngine;

public class CharacterCreationSceneLogic : MonoBehaviour {
	public NewPlayerView newPlayerView;
	public GameObject viewBlocker;
    public GameObject cityViewPrefab;

    private string mBackSpriteName;
    private Player mPlayer;
    private RandomViewGenerator mViewGenerator;
    private FirstSessionCityView mCityView;

	void Start() {
        mCityView = new FirstSessionCityView();
        mCityView.Init(cityViewPrefab);
        mViewGenerator = new RandomViewGenerator();        
        mBackSpriteName = ShopSwitcher.GetBackSpriteName(0);        
        mPlayer = Singleton<User>.instance.playerData;
        // A saved outfit is replaced by a random one when it is empty or when any item's sex
        // differs from the player's.
        if (mPlayer.equipedItemsIds.Length == 0 || !CheckItemsGender()) {
            mPlayer.SetEquipedItems(mViewGenerator.GenerateRandomCustomizableSingleView());
        }        
		newPlayerView.Init(mBackSpriteName);
		// The view keeps a clone, so later changes to mPlayer have to be pushed again with
		// SetPlayer, as Randomize does.
		newPlayerView.SetPlayer(mPlayer);
		Singleton<SceneTeleporter>.instance.OnSceneLoaded += OnSceneLoaded;
	}

    private void OnSceneLoaded() {
        Singleton<SceneTeleporter>.instance.OnSceneLoaded -= OnSceneLoaded;
        CharacterCreationPresenter.instance.StartCharacterCreation();
    }

    void OnDestroy() {
        if(mCityView != null) {
            mCityView.Dispose();
            mCityView = null;
        }
    }

	public void Randomize() {
        mPlayer.SetEquipedItems(mViewGenerator.GenerateRandomCustomizableSingleView());        
		newPlayerView.SetPlayer(mPlayer);
        Statistics.StatisticsEvent.OnFirstSessionRandomViewClick();
	}

    public void Customize() {
        const string KEY_CUSTOMIZE = "BeautyShop/salonTut";
        Singleton<SceneTeleporter>.instance.GoByShortcut(KEY_CUSTOMIZE);
        Statistics.StatisticsEvent.OnFirstSessionCustomViewClick();
    }

    public void CreateCharacter()
	{
		LockView();
		GameEventsDispatcher.DispatchAppearanceChosen ();
	}

	private void LockView()
	{
        viewBlocker.SetActive(true);
	}

    /// <summary>
    /// Returns false at the first mismatched item. An empty list passes.
    /// </summary>
    private bool CheckItemsGender() {
        foreach (var itemId in mPlayer.equipedItemsIds) {
            var item = Shop.Instance.GetItemById(itemId);
            if (item.sex != mPlayer.sex) {
                return false;
            }
        }
        return true;
    }
}
