/// <summary>
/// Shows one quest reward. The amount text goes to the label. When the amount is not empty, the
/// icon string is used as a sprite name. When it is empty, the icon string is parsed as a shop item
/// id (int.Parse throws on non-numeric text), and that item's icon is built under iconHolder at
/// 150×150 scale. SetLast hides the separator on the last slot.
/// </summary>
public class QuestRewardSlot : UnityEngine.MonoBehaviour
{
	public UILabel ammoLabel;
	public UISprite iconSprite;
	public UnityEngine.GameObject iconHolder;
	public UnityEngine.GameObject iconPrefab;
	public UnityEngine.GameObject separatorSprite;
	UnityEngine.Vector3 iconScale = new UnityEngine.Vector3(150f, 150f, 1f);
	
	public void SetData(string ammo, string icon)
	{
		ammoLabel.text = ammo;
		
		if (ammo != string.Empty)
		{
			iconSprite.gameObject.SetActive(true);
			iconHolder.SetActive(false);
			iconSprite.spriteName = icon;
		}
		else
		{
			iconSprite.gameObject.SetActive(false);
			iconHolder.SetActive(true);
			
			Item item = Shop.Instance.GetItemById(int.Parse(icon));
			ItemView.ShowItemIcon(item, iconHolder, iconPrefab,	iconScale, iconSprite.depth);
		}
	}
	
	public void SetLast(bool value)
	{
		separatorSprite.SetActive(!value);
	}
}
