/*
 * Top panel for the whole scene that holds the resource components and turns off their clicks
 * while any window is open. Lock and unlock calls are counted so nested windows work: only the
 * first lock and the matching last unlock switch clicks, and those calls trigger the virtual hooks
 * for subclasses. During init it finds the silver component. On screens narrower than the scene's
 * threshold it moves that component into a separate table; otherwise that table is removed.
 */
using UnityEngine;

public class TopPanel : SingleSceneBehaviour<TopPanel> {
	private const float NARROW_ASPECT = 1.505f;
	private const float VERY_NARROW_ASPECT = 1.3366667f;

	public UICamera eventCamera;
	public GameObject animationParent;
	public TopPanelTable topLeftTable;
	public TopPanelTable narrowTable;
	public TopPanelHintController hintController;
	
	private int mLockCounter;
	protected TopPanelComponent[] mComponents;
	private TopPanelTable[] mTables;
	private TopPanelSilverComponent mSilverComponent;

	protected override void init()
	{
		mComponents = GetComponentsInChildren<TopPanelComponent>();

		foreach (var component in mComponents)
		{
			mSilverComponent = component as TopPanelSilverComponent;

			if (mSilverComponent != null)
				break;
		}

		if (IsNarrowPanel())
		{
			mSilverComponent.transform.SetParent(narrowTable.transform);
			narrowTable.Reposition();
		}
		else
		{
			narrowTable.gameObject.SetActive(false);
			// Deactivating first matters. Destroy takes effect only at the end of the frame, and
			// the inactive table is then left out of the GetComponentsInChildren call below, which
			// skips inactive objects by default.
			Destroy(narrowTable.gameObject);
		}

		// Collected after the narrow table is settled, so SetClickEnable repositions only the
		// tables in use.
		mTables = GetComponentsInChildren<TopPanelTable>();
		Singleton<winSystem.WinManager>.instance.OnWindowClosed += OnWindowClosed;
		Singleton<winSystem.WinManager>.instance.OnWindowOpened += OnWindowOpened;
	}

	protected override void clear()
	{
		Singleton<winSystem.WinManager>.instance.OnWindowClosed -= OnWindowClosed;
		Singleton<winSystem.WinManager>.instance.OnWindowOpened -= OnWindowOpened;
	}
	
	public void HideAllComponentsExceptCloseButton()
	{
		foreach(var component in mComponents)
		{
			if(component is TopPanelCloseButton)continue;
			component.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each LockClicks needs one UnlockClicks; for example, opening two windows and closing one
	/// leaves the counter at 1, so clicks stay off.
	/// </summary>
	public void LockClicks(winSystem.BaseWindow.EType type = winSystem.BaseWindow.EType.None)
	{
		mLockCounter++;
		if(mLockCounter == 1)
		{
			SetClickEnable(false);
			OnLockClicks(type);
		}
	}

	protected virtual void OnLockClicks(winSystem.BaseWindow.EType type = winSystem.BaseWindow.EType.None)
	{
	}
	
	public void UnlockClicks(winSystem.BaseWindow.EType type = winSystem.BaseWindow.EType.None)
	{
		mLockCounter--;
		if(mLockCounter == 0)
		{
			SetClickEnable(true);
			OnUnlockClicks(type);
		}
	}

    public void ShowHint(GameObject component, string textToShow)
	{
		hintController.ShowHint(component, textToShow);
	}

	protected virtual void OnUnlockClicks(winSystem.BaseWindow.EType type = winSystem.BaseWindow.EType.None)
	{
	}
	
	private void OnWindowOpened(winSystem.BaseWindow.EType type)
	{
		LockClicks(type);
	}
	
	private void OnWindowClosed(winSystem.BaseWindow.EType type)
	{
		UnlockClicks(type);
	}
	
	protected virtual void SetClickEnable(bool value)
	{
		// Disabling the UI camera stops input to the panel. The tables are repositioned because
		// components may change their layout when clicks toggle, as AllStatsComponent does when it
		// collapses its row.
		eventCamera.enabled = value;
		foreach (var component in mComponents)
		{
			component.SetClickEnable(value);
		}
		foreach(var table in mTables)
		{
			table.Reposition();
		}
	}

	/// <summary>
	/// A scene in neither list keeps narrowAspect at 0 and is never narrow. A listed scene counts
	/// as narrow when the screen aspect ratio is below its threshold; for example, 1.33 in a shop
	/// is under 1.505.
	/// </summary>
	private static bool IsNarrowPanel()
	{
		var narrowAspect = 0.0f;

		switch (Singleton<SceneTeleporter>.instance.curScene.name)
		{
			case SceneData.E_Name.ClothShop:
			case SceneData.E_Name.TrainingRoom:
			case SceneData.E_Name.BuffShop:
			case SceneData.E_Name.House:
			case SceneData.E_Name.Tops:
			case SceneData.E_Name.BeautyShop:
			case SceneData.E_Name.ChooseShop:
			case SceneData.E_Name.ShowRoom:
				narrowAspect = NARROW_ASPECT;
				break;
			case SceneData.E_Name.City:
				narrowAspect = VERY_NARROW_ASPECT;
				break;
		}

		return narrowAspect > ScreenSettings.aspectRatio;
	}
}
