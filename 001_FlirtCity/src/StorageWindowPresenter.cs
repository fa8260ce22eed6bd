/*
 * Holds the state of a storage window: two flags fixed at construction, plus a button label and
 * action that can change later. Only a label change raises OnButtonLabelChange, so views must read
 * buttonAction themselves.
 */
using System;

public class StorageWindowPresenter
{
    public bool isStorage { get; private set; }
    public string buttonLabel { get; private set; }
    public Action buttonAction { get; private set; }
    public bool canOpenShow { get; private set; }

    public event Action OnButtonLabelChange;

    public StorageWindowPresenter(bool isStorage, bool canOpenShow)
    {
        this.isStorage = isStorage;
        this.canOpenShow = canOpenShow;
    }

    public void SetButtonLabel(string label)
    {
        buttonLabel = label;
        OnButtonLabelChange.Call();
    }

    public void SetButtonAction(Action action)
    {
        this.buttonAction = action;
    }
}
