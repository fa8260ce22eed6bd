/*
 * Shows the inbox item count on a control-panel button, hides the counter at zero, and opens the
 * inbox on click. It subscribes to the inbox change event in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class InboxControlPanelButton : MonoBehaviour {
    public GameObject ammountSection;
    public UILabel ammountLabel;

	void Start () {
        Singleton<Inbox>.instance.OnChange += UpdateData;
        UpdateData();
    }

    void UpdateData()
    {
        int count = Singleton<Inbox>.instance.GetItemsCount();

        ammountSection.SetActive(count > 0);
        ammountLabel.text = count.ToString();
    }

    void OnClick()
    {
        winSystem.WinHelper.OpenInbox();
    }

    void OnDestroy()
    {
        Singleton<Inbox>.instance.OnChange -= UpdateData;
    }
}
