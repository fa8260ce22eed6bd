/*
 * A slot linking a set to the showroom. SetData marks this slot as first when firstSlot is null.
 * Only the first slot gets an enabled, checked toggle and a visible showroom button. Other slots
 * forward icon presses to the first slot's toggle. The showroom collider follows the toggle value.
 */
using UnityEngine;

public class ToTheShowRoomSlot : MonoBehaviour
{
	public UIToggle	toggleComponent;
	public Collider toShowRoomCollider;
	public tk2dSprite icon;
	public GameObject toShowRoomButton;
	
	private Shop.param_t mSet;
	private ToTheShowRoomSlot mFirstSlot;
	
	
	public void SetData(Shop.param_t set, ToTheShowRoomSlot firstSlot, System.Action<tk2dBaseSprite> OnIconDrawEnd)
	{
		mFirstSlot = firstSlot;
		var isFirst = (firstSlot == null);
		
		mSet = set;
		
		CollectionManager.DrawImage(icon, mSet.icon, OnIconDrawEnd);
		
		toggleComponent.enabled = isFirst;
		toggleComponent.value = isFirst;
		
		toShowRoomButton.SetActive(isFirst);
	}
	
	/// <summary>
	/// Sends the clear-tried-items request, then teleports by the ShowRoom shortcut plus "/" plus
	/// the set id.
	/// </summary>
	public void GoToShowRoom()
	{
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.clearTriedItems, null);
		Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.ShowRoom + "/" + mSet.id);
	}
	
	public void OnTogglePress()
	{
		toShowRoomCollider.enabled = toggleComponent.value;
	}
	
	public void OnIconPress()
	{
		if (mFirstSlot != null)
			mFirstSlot.toggleComponent.SendMessage("OnClick");
	}
	
	public void Select()
	{
		toggleComponent.Set(true);
	}
}
