/*
 * Shows an item's name by writing the given text into the bound label.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour 
{
    public UILabel itemName;

    public void SetInfo(string a_name)
    {
        itemName.text = a_name;
    }
}
