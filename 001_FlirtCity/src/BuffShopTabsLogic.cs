/*
 * Runs a tabbed buff shop or storage view. Init builds a TabPanel from a prefab, picks the
 * starting tab and subscribes to tab changes, so ShowContent swaps which BaseBuffTab is active.
 * Switching deactivates the previous tab before the new one is activated with the presenter and
 * action handler. Outside storage mode, scene history can restore the open tab, saved as the
 * panel's icon index string. Empty tabs are hidden behind a localized message, and UpdateSlots
 * does nothing until Init has run.
 */
using UnityEngine;
using FlirtCity.Navigation;
using Scene.History;

public class BuffShopTabsLogic : MonoBehaviour, ISHObject {

	public UIScrollBar 				scrollBar;
	public TabPanel					tabsIconsContainerPrefab;
	
	public GameObject				emptyStorageObject;
	public UILabel					emptyStorageMessage;
	

	TabPanel tabPanel;
	
	BaseBuffTab[] tabs;
	BaseBuffTab _activeTab;
	
	IBuffAction 					buffActionHandler;
	
	StorageWindowPresenter mPresenter;							// ref to the presenter
	
	bool inited = false;
	#region ISHObject implementation
	SHData ISHObject.GetCurrentState()
	{
		return new SHData(tabPanel.iconIndex.ToString());
	}
	
	void ISHObject.ApplyState(SHData a_state, bool a_sceneStart)
	{
		string newId = SceneTabIdConverter.BuffShopSceneToNumericId(a_state.data);
		// int.Parse throws if the converted id is not numeric.
		int val = int.Parse(newId);
		tabPanel.OpenTab(val, a_sceneStart);
	}
	#endregion
	public void ScrollTo(int iconIndex, bool immediate)
	{
		tabPanel.OpenTab(iconIndex, immediate);
	}
	
	public BaseBuffTab activeTab
	{
		get { return _activeTab; }
	}

	public void Init(StorageWindowPresenter presenter, IBuffAction a_buffActionHandler, UIGrid a_tabsIconsPrefab, BaseBuffTab[] a_inTabs)
	{
		inited  = true;
		mPresenter = presenter;
		tabs = a_inTabs;
		buffActionHandler = a_buffActionHandler;

		tabPanel = GameObjectUtils.AddChild<TabPanel>(gameObject, tabsIconsContainerPrefab, true, true);
		tabPanel.Init(a_tabsIconsPrefab);

		// Scene history may restore a previously open tab here; if it does not, tab 0 is opened.
		if(!mPresenter.isStorage)
		{
			bool startedBuffShop = Singleton<SceneTeleporter>.instance.OnSceneHistoryObjectLoaded(this);
			if(!startedBuffShop)
			{
				tabPanel.OpenTab(0, true);
			}
		}
		else
		{
            tabPanel.OpenTab(0, true);
		}

		// Tab 0 is activated first, then the panel's current tab; when that is also 0, the second
		// call returns early.
		ShowContent(0, false);
		ShowContent(tabPanel.iconIndex);


		if (!mPresenter.isStorage)
		{
			Transform pack = tabPanel.GetIcon(0);
			pack.GetComponent<PacksTabIcon>().UpdateIcon(tabs[0].HasItemsToShow(!mPresenter.isStorage));
		}

		tabPanel.OnNewIndex += OnNewIndex;
	}

	public void OpenShop()
	{
		// Picks the first tab with items to show, or tab 0 when none has any.
		int indexToOpen = 0;
		for(int i = 0; i < tabs.Length; i++)
		{
			if(tabs[i].HasItemsToShow(!mPresenter.isStorage))
			{
				indexToOpen = i;
				break;
			}
		}

		tabPanel.OpenTab(indexToOpen, true);
	}
	
	public void UpdateSlots(bool refill = false)
	{
		if (!inited)
		{
			return;
		}
		
		if(refill)
		{
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].UpdateSlots(refill);
			}
			ShowContent(tabPanel.iconIndex, true);
		}
		
		if(_activeTab != null)
		{
			_activeTab.UpdateSlots(false);

			CheckTabContent(_activeTab.IsEmpty());
		}
	}
	
	void OnNewIndex(int a_tab)
	{
		ShowContent(a_tab, false);
	}
	
	void ShowContent(int a_tab, bool force = false)
	{
		// Skips work when the tab is already active unless forced; an index outside tabs throws.
		if(_activeTab == tabs [a_tab] && force == false)
			return;
		
		if(_activeTab != null)
		{
			_activeTab.Deactivate();
		}
		
		_activeTab = tabs[a_tab];
		
		if(_activeTab != null)
		{
			_activeTab.Activate(mPresenter, buffActionHandler);
			
			CheckTabContent(_activeTab.IsEmpty());
		}
		scrollBar.value = 0;
	}
	
	void CheckTabContent(bool a_tabIsEmpty)
	{
		if(a_tabIsEmpty)
		{
			_activeTab.Deactivate();
		}
		emptyStorageObject.SetActive(a_tabIsEmpty);
		if(a_tabIsEmpty)
		{
			string messageKey = _activeTab.emptyTabLabel;
			// Tabs whose label applies only to storage show the buff shop empty message in shop
			// mode.
			if(_activeTab.onlyStorageTabLabel && !mPresenter.isStorage)
				messageKey = "ET_EMPTY_BUFFSHOP";
			
			emptyStorageMessage.text = Singleton<FCLocalization>.instance.GetStr(messageKey);
		}

		_activeTab.gameObject.SetActive(!a_tabIsEmpty);
		scrollBar.gameObject.SetActive(!a_tabIsEmpty);
	}

	public BaseBuffTab[] GetTabs()
	{
		return tabs;
	}

}//BuffShopTabsLogic
