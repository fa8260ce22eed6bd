/*
 * Fills a hint panel with one slot for each nonzero effect of an item resource, and shows the
 * panel only when mParamsCount is nonzero. SetData sends Item resources through ShowItem to
 * ShowConsumable. ShowConsumable rebuilds the slot list and adds up the slots that AddParam
 * creates into mParamsCount, which Show then reads. Other resource kinds, and super-action items,
 * leave the slots and the count as they were.
 */
using DropItems;
using UnityEngine;

//Описание компонента:
// Представляет собой декларацию иконок для hint-а информации о Resource-е


public class CraftInfoHint:MonoBehaviour
{
    //публичные параметры:
	public UITableWithPivot slotContainer;
	public CraftInfoHintSlot slotPrefab;
    
    //Внутренние параметры:
	int mParamsCount;
    
    public void SetData(UserResource data)
	{
		switch (data.type) {
			case UserResource.EType.Silver:
				break;
			case UserResource.EType.Gold:
				break;
			case UserResource.EType.Tickets:
				break;
			case UserResource.EType.WheelSpins:
				break;
			case UserResource.EType.Item:
                // value holds the item id as text, and int.Parse throws if that text is not a
                // number.
                ShowItem(Shop.Instance.GetItemById(int.Parse(data.value)));
                break;
		}
	}

    public void Show()
    {
		// With no slots there is nothing to display, so the panel stays inactive.
		if (mParamsCount == 0) {
			return;
		}
        gameObject.SetActive(true);
		slotContainer.Reposition();
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }

	private void ShowItem(Item item)
	{
		switch (item.type) {
			case Item.E_ItemType.EIT_BUFFS:
			case Item.E_ItemType.EIT_ENERGETICS:
				Consumable citem = item as Consumable;
				ShowConsumable(citem);
				break;
			case Item.E_ItemType.EIT_RAW:
			// Raw items get an empty list and a zero count, so a later Show keeps the panel
			// hidden.
			mParamsCount = 0;
			GameObjectUtils.ClearChildren(slotContainer.transform);
				break;
			case Item.E_ItemType.EIT_SUPER_ACTIONS:
				break;
		}
	}

	private void ShowConsumable(Consumable item)
	{
		//Здесь вставляются динамические части:
		GameObjectUtils.ClearChildren(slotContainer.transform);
		mParamsCount = 0;
		// Each parameter adds a slot unless its text is exactly "0". For example, duration 30 with
		// stats "5","0","0","2" gives a count of 3.
		mParamsCount += AddParam(UserResource.EType.Time, item.duration.ToString());
		mParamsCount += AddParam(UserResource.EType.Beauty, item.stats[0]);
		mParamsCount += AddParam(UserResource.EType.Intelligence, item.stats[1]);
		mParamsCount += AddParam(UserResource.EType.Style, item.stats[2]);
		mParamsCount += AddParam(UserResource.EType.Energy, item.stats[3]);
		slotContainer.Reposition();
	}

	private int AddParam(UserResource.EType type, string value)
	{
		if (value != "0") {
			CraftInfoHintSlot clone = GameObjectUtils.AddChild(slotContainer.gameObject, slotPrefab, true, true);
			UserResource res = new UserResource(type, value);
			clone.Show(res);
			return 1;
		}
		return 0;
	}
}
