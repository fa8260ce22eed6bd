/*
 * Stores the resource and passes data, show and hide requests to the linked CraftInfoHint, which
 * builds the slots and handles visibility.
 */
using UnityEngine;

public class CraftInfoInteract:MonoBehaviour
{
    // Ссылки на внешние компоненты
	public CraftInfoHint hint;
    // Приватные параметры
	UserResource craftData;

	public void SetData(UserResource newcraftData)
    {
		craftData = newcraftData;
		hint.SetData(craftData);
    }

    public void  Show()
    {
        hint.Show();
    }
    
    public void Hide()
    {
        hint.Hide();
    }
}
