/*
 * Runs the overlay shown while switching scenes, animated with iTween. FadeOut activates it,
 * places the car at its start x, and tweens alpha to 1 while the car slides to x 0. When that
 * ends, the label shows a localized name for the target scene. FadeIn tweens alpha to 0 while the
 * car moves on to the mirrored position, then hides the overlay and destroys any view attached
 * with AddExtraView. Each animation ends by invoking the callback it was given, and a game restart
 * between FadeOut and FadeIn calls Reset.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingCarRoot : ResourceSingletonBehaviour<LoadingCarRoot>
{
	private const float ANIM_TIME = 0.35f; //animation time (in seconds) should be split by 2
	
	public Transform car;
	public UIRect alphaView;
	public Transform hintPrefab;
    public GameObject sceneNameObj;
    public UILabel sceneNameLabel;
	
	private Action m_OnAnimComplete;
	/// <summary>
	/// Car x captured in init. FadeIn moves the car to its negation, so the car ends mirrored
	/// around x 0.
	/// </summary>
	private float m_StartCarPos;
    private GameObject m_ExtraView;

    /// <summary>
    /// Stored by FadeOut and read by UpdateSceneName when the fade-out finishes.
    /// </summary>
    private SceneData.E_Name mLastTargetScene;
    private string mLastTargetPart;

	#region Interface
	protected override void init()
	{
		gameObject.SetActive(false);
        sceneNameObj.SetActive(false);
		GameObjectUtils.AddChild<Transform>(gameObject, hintPrefab, false, true);
		
		m_StartCarPos = car.localPosition.x;

		// Goes through the alpha floor, so the overlay starts almost transparent rather than at
		// exactly 0.
		onUpdateAlpha(0);
	}

	public void FadeOut(Action aOnComplete, SceneData.E_Name lastTargetScene, string lastTargetPart)
	{
        mLastTargetScene = lastTargetScene;
        mLastTargetPart = lastTargetPart;

        // Paired with the removal in FadeIn, so only a restart during a transition triggers Reset.
        Singleton<GameModel>.instance.OnGameRestart += Reset;

		gameObject.SetActive(true);
		car.SetPosX(m_StartCarPos);

		startAnimation(aOnComplete, 0, 1, iTween.EaseType.easeOutQuart);
	}

	public void FadeIn(Action aOnComplete)
	{
		startAnimation(aOnComplete, -m_StartCarPos, 0, iTween.EaseType.easeInQuart);

        Singleton<GameModel>.instance.OnGameRestart -= Reset;
	}

    public void AddExtraView(GameObject aView)
    {
        m_ExtraView = aView;
        m_ExtraView.SetActive(false);
        // The view takes the overlay's layer so that it renders with it. It is destroyed at the
        // end of the next fade-in or on Reset.
        GameObjectUtils.SetLayerRecursively(m_ExtraView.transform, gameObject.layer);
        m_ExtraView.transform.SetParent(transform, false);
        m_ExtraView.SetActive(true); //for preloading widgets
    }
    #endregion

	#region Internal

	private void startAnimation(Action aOnComplete, float aTargetCarPos, float aTargetAlpha, iTween.EaseType aEaseType)
	{
		m_OnAnimComplete = aOnComplete;

		// Stopping running tweens lets a new fade interrupt an unfinished one. The earlier
		// callback was already replaced above, so it is never called.
		iTween.Stop(gameObject);
		iTween.Stop(car.gameObject);
		
		// The scene name is hidden as soon as a fade toward transparency starts.
		if (aTargetAlpha < alphaView.alpha)
		{
			sceneNameObj.SetActive(false);
		}

		Hashtable args = new Hashtable();
		// Starting from the current alpha lets an interrupted fade continue from where it stopped.
		args["from"] = alphaView.alpha;
		args["to"] = aTargetAlpha;
		args["time"] = ANIM_TIME;
		args["easetype"] = aEaseType;
		// iTween invokes these handlers by method name on this object, so renaming onUpdateAlpha
		// or onAnimationComplete silently breaks the fade.
		args["onupdate"] = "onUpdateAlpha";
		args["oncomplete"] = "onAnimationComplete";
		iTween.ValueTo(gameObject, args);
		
		args = new Hashtable();
		args["x"] = aTargetCarPos;
		args["time"] = ANIM_TIME;
		args["islocal"] = true;
		args["easetype"] = aEaseType;
		iTween.MoveTo(car.gameObject, args);
	}
	
	#endregion
	
	#region Callbacks
	
	private bool animationInProgress
	{
		// True from startAnimation until completion, and it stays true if the completion callback
		// starts another animation.
		get { return m_OnAnimComplete != null; }
	}

	private bool isSecondAnimation
	{
		// Selects the branch in onAnimationComplete: after FadeIn alpha ends near the 0.002 floor,
		// and after FadeOut it ends near 1.
		get { return alphaView.alpha < 0.5f; }
	}

	void onUpdateAlpha(float value)
	{
		alphaView.alpha = Mathf.Max(value, 0.002f); // 0.002 fix mobile bug
	}
	
	void onAnimationComplete()
	{
		if (isSecondAnimation)
		{
            CheckExtraViewDestroing();
			gameObject.SetActive(false);
		}
		else
		{
			UpdateSceneName();
		}

		// Cleared before the call so animationInProgress reports false afterwards, unless the
		// callback starts another animation.
		Action onAnimComplete = m_OnAnimComplete;
		m_OnAnimComplete = null;
		onAnimComplete();
    }

    private void UpdateSceneName()
    {
        string nameKey = string.Empty;
        try
        {
            // An exception in any lookup below is logged, and nameKey keeps whatever it held at
            // that point.
            switch (mLastTargetScene)
            {
                case SceneData.E_Name.City:
				case SceneData.E_Name.ShowTypeSelect:
				case SceneData.E_Name.TrainingRoom:
                case SceneData.E_Name.OfficeScene:
			    case SceneData.E_Name.Tops:
                case SceneData.E_Name.ChooseShop:
                case SceneData.E_Name.BeautyShop:
                    // For these scenes the key is the current scene's enum name, so City gives
                    // SCENE_NAME_City.
                    nameKey = Singleton<SceneTeleporter>.instance.curScene.name.ToString();
				break;
				case SceneData.E_Name.Show:
                    // A label is chosen only when no show is active, using show types 1 to 3. Any
                    // other type leaves the key empty.
                    if (!Singleton<ShowLogic.TVShow>.instance.hasActiveShow)
                    {
                        switch (Singleton<ShowLogic.TVShow>.instance.type)
                        {
                            case 1: nameKey = "Show1"; break;
                            case 2: nameKey = "Show2"; break;
                            case 3: nameKey = "Show3"; break;
                        }
                    }
				break;
                case SceneData.E_Name.BuffShop:
                    bool isBanking = FlirtCity.Navigation.SceneTabIdConverter.IsBuffShopTabForBank(mLastTargetPart);
                    nameKey = isBanking
                        ? "Bank"
                        : Singleton<SceneTeleporter>.instance.curScene.name.ToString();
                    break;
                case SceneData.E_Name.House:
                    // An empty or zero part shows the current scene name, and "specialOwner" has
                    // its own label. Any other part is labeled as a friend's house unless it
                    // parses as a room type.
                    if (StringUtils.IsEmptyOrZero(mLastTargetPart))
                    {
                        nameKey = Singleton<SceneTeleporter>.instance.curScene.name.ToString();
                    }
                    else if (mLastTargetPart == "specialOwner")
                    {
                        nameKey = "HouseSpecialOwner";
                    }
                    else
                    {
                        nameKey = "HouseFriend";

                        try
                        {
                            // Enum.Parse throws for a value it cannot parse as an E_RoomTypes
                            // member, which leaves the HouseFriend key in place.
                            System.Enum.Parse(typeof(PlayerRoom.E_RoomTypes), mLastTargetPart);
                            nameKey = Singleton<SceneTeleporter>.instance.curScene.name.ToString();
                        }
                        catch (Exception ex)
                        {
                            Debug.Log(ex.Message);
                        }
                    }
                    break;
                case SceneData.E_Name.ClothShop:
                    nameKey = mLastTargetPart;
                    // The part is read as a slash path. A first segment of "wardrobe" gives
                    // Wardrobe; otherwise the second segment picks a shop by number, so "x/3"
                    // gives ShopBoutique. A part with no slash throws at the index, and after
                    // logging the current scene name stays as the key.
                    string[] hierachy = mLastTargetPart.Split('/');
                    if (hierachy[0] == "wardrobe")
                    {
                        nameKey = "Wardrobe";
                    }
                    else 
                    {
                        nameKey = Singleton<SceneTeleporter>.instance.curScene.name.ToString();
                        switch (hierachy[1])
                        {
                            case "1": nameKey = "ShopDiscountStore"; break;
                            case "2": nameKey = "ShopSlopShop"; break;
                            case "3": nameKey = "ShopBoutique"; break;
                            case "4": nameKey = "ShopEmporium"; break;
                            case "5": nameKey = "ShopFashionCenter"; break;
                            case "6": nameKey = "ShopHauteCouture"; break;
                            default: nameKey = string.Empty; break;
                        }
                    }
                    break;
                case SceneData.E_Name.ShowRoom:
                    nameKey = "ShowRoom";
                    break;
			
				case SceneData.E_Name.ShowTargetSelect:
                case SceneData.E_Name.CharacterCreation:
                case SceneData.E_Name.LoadBundles:
					break;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }

        // The key becomes a localization id with the SCENE_NAME_ prefix. An empty key hides the
        // label.
        if (!StringUtils.IsEmptyOrZero(nameKey))
        {
            sceneNameObj.SetActive(true);
            sceneNameLabel.text = Singleton<FCLocalization>.instance.GetStr("SCENE_NAME_" + nameKey);
        }
        else
        {
            sceneNameObj.SetActive(false);
        }
    }

    private void Reset()
    {
        CheckExtraViewDestroing();
        m_StartCarPos = car.localPosition.x;
        gameObject.SetActive(false);
        m_OnAnimComplete = null;
        sceneNameObj.SetActive(false);
    }

    private void CheckExtraViewDestroing()
    {
        if (m_ExtraView != null)
        {
            Destroy(m_ExtraView);
            m_ExtraView = null;
        }
    }
	
	#endregion
}
