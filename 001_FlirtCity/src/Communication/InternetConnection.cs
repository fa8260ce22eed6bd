/*
 * Checks internet reachability by downloading a small test page and polling it once per frame
 * through the EventDispatcher update event. CheckInternet stores the two callbacks, starts the
 * request and sets a deadline. OnUpdate calls one callback, when the download finishes or when the
 * deadline passes, and Reset then unsubscribes and disposes the request.
 */
using UnityEngine;

namespace Communication
{
    public class InternetConnection
    {
        private const string TEST_INTERNET_URL = "http://www.msftncsi.com/ncsi.txt";
        private const float LONG_TIMEOUT = 5;
        private const float SHORT_TIME_OUT = 1.5f;

        private WWW mWWW;
        private float mFinishRequestTime;

        private System.Action mOnInternetAvailable;
        private System.Action mOnNoConnection;

        public InternetConnection()
        {

        }

        public bool inProgress
        {
            get { return mWWW != null; }
        }

        public void CheckInternet(System.Action onInternetAvailable, System.Action onNoConnection, bool shortTimeout)
        {
            mOnInternetAvailable = onInternetAvailable;
            mOnNoConnection = onNoConnection;
            mWWW = new WWW(TEST_INTERNET_URL);
            // Deadline in game time: a check started at Time.time 10 ends at 11.5 with the short
            // timeout and at 15 with the long one.
            mFinishRequestTime = Time.time + (shortTimeout ? SHORT_TIME_OUT : LONG_TIMEOUT);

            SingletonBehaviour<EventDispatcher>.instance.OnUpdate += OnUpdate;
        }

        public void Reset()
        {
            mOnInternetAvailable = null;
            mOnNoConnection = null;
            // Unsubscribing only when a request exists means Reset does nothing to the update
            // event when no check is running.
            if (mWWW != null)
            {
                SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;

                WWWDispose.SafeDispose(mWWW);
                mWWW = null;
            }
        }

        private void OnUpdate()
        {
            if (mWWW.isDone)
            {
                // A finished download counts as connected only with no error and a non-empty body.
                var connected = string.IsNullOrEmpty(mWWW.error) && mWWW.text.Length > 0;
                
                if (connected)
                {
                    SaveCalls.Call(mOnInternetAvailable);
                }
                else
                {
                    SaveCalls.Call(mOnNoConnection);
                }

                // Reset runs after the callback, clearing the callbacks and the request.
                Reset();
            }
            else if (Time.time > mFinishRequestTime)
            {
                SaveCalls.Call(mOnNoConnection);
                Reset();
            }
        }
    }
}
