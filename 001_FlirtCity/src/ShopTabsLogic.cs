/*
 * Hosts the tab icon panel for a shop. Init stores the presenter and callback, hands the presenter
 * a getter for the tabs transform, then creates the panel. It subscribes onNewTab before opening
 * startTab. Every tab change reports the index and whether it is the tried tab. Other members read
 * mTabIconsInstance, so they need Init first.
 */
using UnityEngine;

public class ShopTabsLogic : MonoBehaviour
{
	public BaseTabPanel tabIconsObjectPrefab;
	public GameObject emptyTabLabel;

    private ShopPresenter mShopPresenter;
    private System.Action<int, bool> mOpenNewTab;
	
	private BaseTabPanel mTabIconsInstance;
	
	public bool isTriedTab()
	{
		return mTabIconsInstance.iconIndex == mShopPresenter.tabsContent.GetTryedTabIndex();
	}
	
	public int GetIconIndex()
	{
		return mTabIconsInstance.iconIndex;
	}
	
	public void ToTriedItems()
    {
        mTabIconsInstance.OpenTab(mShopPresenter.tabsContent.GetTryedTabIndex(), false);
	}

    public void Init(ShopPresenter shopPresenter, System.Action<int, bool> openNewTab)
    {
        mShopPresenter = shopPresenter;
        mOpenNewTab = openNewTab;

        mShopPresenter.SetTabsInstanceGetter(GetTabsInstance);
		
        mTabIconsInstance = GameObjectUtils.AddChild<BaseTabPanel>(gameObject, tabIconsObjectPrefab, true, false);
        mTabIconsInstance.Init(shopPresenter.shopParams.TabIconsPrefab);
        mTabIconsInstance.OnNewIndex += onNewTab;
        // Opened after the OnNewIndex subscription, so the panel can report the starting tab
        // through onNewTab.
        mTabIconsInstance.OpenTab(shopPresenter.startTab, true);
    }

    private void onNewTab(int index)
    {
        SaveCalls.Call(mOpenNewTab, index, isTriedTab());
    }

    /// <summary>
    /// Re-fires the tab callback for the current index, so the caller can rebuild the content
    /// without switching tabs.
    /// </summary>
    public void ReopenTab()
    {
        onNewTab(mTabIconsInstance.iconIndex);
    }
    
	private Transform GetTabsInstance()
    {
		return mTabIconsInstance.GetTabsInstance();
	}
}
