using UnityEngine;

/// <summary>
/// The buff shop scene: starts its tabs as a shop (not the storage) with a buy handler whose
/// answers refresh the slots.
/// </summary>
public class BuffShopSceneLogic : MonoBehaviour, IGetRequestAnswer
{
	public BuffShopTabsLogic tabsLogic;
	public UIGrid tabsIconsPrefab;
	public BaseBuffTab[] tabs;

	void Start()
	{
		StorageWindowPresenter presenter = new StorageWindowPresenter(false, ShowTypeSelectSceneLogic.IsDoorOpened(ShowTypeSelectSceneLogic.EShowType.classic));
		tabsLogic.Init(presenter, new BuffActions(this), tabsIconsPrefab, tabs);
	}

	bool IGetRequestAnswer.isDestroyable
	{
		get { return true; }
	}

	void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
	{
		tabsLogic.UpdateSlots();
	}
}
