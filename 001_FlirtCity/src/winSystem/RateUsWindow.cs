/*
 * RateUs turns a server push into the rate-us window and sends the player's answer as one of three
 * statuses: later, dontShow or rate. RateUsWindow closes itself on each button and reports through
 * RateUs. When the player dismisses the window, the checkbox chooses between later and dontShow.
 */
using UnityEngine;
using winSystem;

public class RateUs : Singleton<RateUs>, IDataContainer
{

    public void Parse(SimpleJSON.JSONNode data)
    {
        WinHelper.ShowRateUsWindow();
    }

    public void SendLater()
    {
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.rateUs, null, "status", "later");
    }

    public void SendStop()
    {
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.rateUs, null, "status", "dontShow");
    }

    public void SendRated()
    {
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.rateUs, null, "status", "rate");
    }

    public void Reset()
    {

    }
}

namespace winSystem
{
    public class RateUsWindow : BaseWindow
    {
        private bool _dontShowAgain = false;

        public override EType windowType
        {
            get
            {
                return EType.RateUsWindow;
            }
        }

        public void OnCheckBoxChange()
        {
            _dontShowAgain = UIToggle.current.value;
        }

        public void OnRateClick()
        {
            Close();
            
            Singleton<RateUs>.instance.SendRated();
            // Opens the store page after reporting the rating.
            Application.OpenURL("market://details?id=com.example.game");
        }

        public void OnLowRateClick()
        {
            Close();
            // A low rating sends nothing yet; it shows a message whose support and later buttons
            // both end in OnLater.
            WinHelper.ShowInfoMessageWithAction("ET_RATEUS_LOW_RATE_DESCRIPTION", "ET_RATE_US_SUPPORT", ToSupport, "ET_RATEUS_LATER", OnLater, false);
        }

        private void ToSupport()
        {
            OnLater();
            WinHelper.ShowSupportWindow();
        }

        public void OnCloseClick()
        {
            Close();
            OnLater();
        }

        /// <summary>
        /// With the box ticked, a dismissal sends dontShow; otherwise it sends later.
        /// </summary>
        private void OnLater()
        {
            if (_dontShowAgain)
                Singleton<RateUs>.instance.SendStop();
            else
                Singleton<RateUs>.instance.SendLater();
        }
    }
}
