/*
 * Marks the tab at the given index selected and every other tab unselected; an out-of-range index
 * unselects all.
 */
using UnityEngine;

public class OrganTabIconsContainer : MonoBehaviour
{
    public OrganShopTabIcon[] tabs = null;

    public void OpenTab(int index)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].UpdateSelection(i == index);
        }
    }

}
