/*
 * Runs the city scene. When loading finishes it builds the energy sign controller, places the
 * camera, shows any pending pop-up windows and links the control panel to the buff panel. After
 * that, every frame, it checks those windows again, toggles the craft and work notification signs,
 * and refreshes the energy sign. Each notification container holds a single signPrefab child,
 * which is added when its flag turns on and cleared when it turns off. As a pushable view
 * controller it never asks to pop the scene and opens the exit window instead.
 */
using UnityEngine;

using FlirtCity.Navigation;
using FlirtCity.City;

using RalviTraUtils;

public class CitySceneLogic : ObjectsLoadingManager, IPushableViewController
{
	public GameObject   	camera;
	public GameObject   	topsPanel;
	public GameObject   	workFinishedSign;
	public GameObject		craftReadySign;
	public GameObject		signPrefab;
	
    public CameraScroller   cameraScroller;
    public CityControllPanel cityControllPanel;
    public BuffPanelSceneLogic buffPanelSceneLogic;
	
    public GameObject energySignForShow;
    public GameObject colouredEnergySignForShow;
    public GameObject greyEnergySign;
    
    private EnergySignController mEnergySignController;
    
    /// <summary>
    /// The loading base class calls this when the scene is ready. Update can run before then, so it
    /// null-checks the energy controller that is created here.
    /// </summary>
    protected override void OnSceneLoadFinish()
	{
        mEnergySignController = new EnergySignController(Singleton<User>.instance,
                                                         colouredEnergySignForShow,
                                                         greyEnergySign,
                                                         energySignForShow.GetComponent<Animation>());
		
		camera.transform.localPosition = Settings.CityCameraPosition;
		
		ShowWindows();
		
		mainPartFinished = true;
		
		// If office work is ready, the camera scrolls to the object named "OfficeButton".
		if (Singleton<Office>.instance.workIsReady) {
			cameraScroller.ScrollTo("OfficeButton", null);
		}
		
        buffPanelSceneLogic.Init();
        // The buff panel changes mode while the city panel is open: SetMode(false) on open and
        // SetMode(true) on close.
        cityControllPanel.OnPanelOpen += OnCityPanelOpen;
        cityControllPanel.OnPanelClose += OnCityPanelClose;
	}
    
    private void OnCityPanelOpen()
    {
        buffPanelSceneLogic.SetMode(false);
    }
    
    private void OnCityPanelClose()
    {
        buffPanelSceneLogic.SetMode(true);
    }
	
	private void ShowWindows()
	{
		// Each flag is cleared before its window is shown. Update calls this every frame, so each
		// window appears once for each time its flag is set.
		if (Singleton<User>.instance.showUpdate)
		{
			Singleton<User>.instance.showUpdate = false;
			
			winSystem.WinHelper.ShowUpdateGameWindow(
				Singleton<User>.instance.update.imgUrl,
				Singleton<User>.instance.update.urgent,
				Singleton<User>.instance.update.messages
			);
		}
		if (Singleton<DailyBonus>.instance.showWindow)
		{
			Singleton<DailyBonus>.instance.showWindow = false;
			winSystem.WinHelper.ShowDailyBonus();
		}
		
	}
	
	private void Update()
	{
		ShowWindows();
		
		CheckAndShowNotif(craftReadySign, Singleton<User>.instance.craft.hasCompletedCraft);
		CheckAndShowNotif(workFinishedSign, Singleton<Office>.instance.workIsReady);
        
        if (mEnergySignController != null)
        {
            mEnergySignController.UpdateEnergySign();
        }
	}

	public void ShowCloseTopsPanel ()
	{
		if (topsPanel != null)
		{
			topsPanel.SetActive(!topsPanel.activeSelf);
		}
	}

	private void CheckAndShowNotif(GameObject container, bool activate)
	{
		if (activate)
		{
			// The sign is re-added when the container is hidden, or shown but empty. An active
			// container that already has a child is left alone, so the sign is not rebuilt every
			// frame.
			if (!container.activeSelf || container.activeSelf && container.transform.childCount == 0)
			{
				ClearNotif(container);
				
				GameObjectUtils.AddChild(container, signPrefab, false, true);
				container.SetActive(true);
			}
		}
		else if (container.activeSelf)
		{
			ClearNotif(container);
			
			container.SetActive(false);
		}
	}
	
	private void ClearNotif(GameObject parent)
	{
		if (parent.transform.childCount > 0) {
			GameObjectUtils.ClearChildren(parent);
		}
	}
    
    public void WillPopCurrensScene()
	{
		winSystem.WinHelper.ShowExitWindow();
	}
	
	/// <summary>
	/// Always returns false, so this scene never asks to be popped. WillPopCurrensScene opens the
	/// exit window instead.
	/// </summary>
	public bool ShouldPopCurrentScene()
	{
		return false;
	}
	
	public void DidPopCurrensScene()
	{

	}
}
