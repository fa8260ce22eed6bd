/*
 * Fills the second button and cancel labels from the "ET_SELL" and "ET_CANCEL" strings, then
 * activates the dialog.
 */
using UnityEngine;

public class WardrobeClothActionsDialog : MonoBehaviour
{
    public UILabel button2Label;
    public UILabel cancelLabel;
    public void Show()
    {
        button2Label.text = Singleton<FCLocalization>.instance.GetStr("ET_SELL");
        cancelLabel.text = Singleton<FCLocalization>.instance.GetStr("ET_CANCEL");
        gameObject.SetActive(true);
    }
}
