/*
 * Shows a restart dialog after a request error, first checking whether the internet is reachable.
 * With no connection, the error is reclassified as an HTTP error and a fixed no-connection message
 * is shown; otherwise the caller's message tag is used. Either way the error data is stored
 * through RestartErrorKeeper, and the dialog's button restarts the game.
 */
using UnityEngine;

namespace Communication
{
    public class ConnectionErrorHandler
    {
        private InternetConnection mInternetConnection;

        private const string NO_CONNECTION_TAG = "ET_NETWORK_ERROR_SERVER_NOT_REACHABLE";

        private string mMessageTag;
        private RestartErrorKeeper.SErrorData mErrorData;

        public ConnectionErrorHandler()
        {
            mInternetConnection = new InternetConnection();
        }

        public void Run(string messageTag, RestartErrorKeeper.SErrorData errData, bool shortTimout)
        {
            mMessageTag = messageTag;
            mErrorData = errData;
            
            mInternetConnection.CheckInternet(OnInternetAvailable, OnNoConnection, shortTimout);
        }

        public void Reset()
        {
            mInternetConnection.Reset();
        }

        private void OnNoConnection()
        {
            mErrorData.SetErrType(RestartErrorKeeper.EErrorType.HttpError);
            ShowWindow(NO_CONNECTION_TAG);
        }

        private void OnInternetAvailable()
        {
            ShowWindow(mMessageTag);
        }

        private void ShowWindow(string locTag)
        {
            RestartErrorKeeper.AddRestartErrorInfo(mErrorData);
            winSystem.WinHelper.ShowInfoMessageWithAction(locTag, "ET_REBOOT", GameModel.RestartGame, string.Empty, null, true);
        }
    }
}
