/*
 * Shows the remaining time of the special-offer action event and destroys itself when no such
 * event exists. Start subscribes to changes in the event list and runs the first lookup.
 * UpdateActionEvent moves the OnUpdate subscription to the current event, and OnDestroy removes
 * both subscriptions.
 */
using ActionEventNS;
using UnityEngine;
using CalendarEvent;
using winSystem;

public class SpecialOfferButton : MonoBehaviour
{
    public GameObject timer;
    public UILabel timerLabel;

    private ActionEvent mActionEvent;
    
    #region Events

    void Start()
    {
        Singleton<User>.instance.actionEvents.OnActionEventsChange += UpdateActionEvent;
        this.UpdateActionEvent();
    }

    private void UpdateActionEvent()
    {
        // Detaches from the previous event first, so a replaced event stops driving this button.
        if (this.mActionEvent != null)
            this.mActionEvent.OnUpdate -= UpdateTime;
        
        this.mActionEvent = User.instance.actionEvents.GetActionEvent(ActionEvent.E_Type.SpecialOffer);
        if (this.mActionEvent == null)
        {
            Destroy(this.gameObject);
            return;
        }

        this.mActionEvent.OnUpdate += UpdateTime;
        this.UpdateTime(this.mActionEvent.GetTime());
    }

    void OnDestroy()
    {
        Singleton<User>.instance.actionEvents.OnActionEventsChange -= UpdateActionEvent;
        if (this.mActionEvent != null)
            this.mActionEvent.OnUpdate -= UpdateTime;
    }

    #endregion

    #region Interactions

    public void OpenSpecialOfferWindow()
    {
        WinManager.instance.ShowWindow(new SpecialOfferWindowInfo());
    }

    #endregion

    #region Updates

    private void UpdateTime(int time)
    {
        if (time < 1 && mActionEvent.displayAlways == false)
        {
            Destroy(this.gameObject);
            return;
        }
        
        // Once the time drops below 1, only events with displayAlways reach this line, and for
        // them the timer is hidden while the button stays.
        this.timer.SetActive(time >= 1);
        this.timerLabel.text = FCLocalization.instance.LocalizeTime(time, true);
        
    }

    #endregion
}
