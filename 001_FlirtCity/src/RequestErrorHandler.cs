/*
 * Reacts to a failed server answer for one request. Handle first runs any custom handler
 * registered for that request type, then reads body.code. Codes outside a fixed list are also
 * logged as exceptions. Codes that need a reboot show a message whose button restarts the game and
 * are recorded with RestartErrorKeeper. The old-client code opens an urgent update window instead.
 * Answers whose status is "new_user" return before any of this, custom handler included.
 */
using SimpleJSON;
using System;
using winSystem;

public static class RequestErrorHandler {
    public const int ERR_CODE_INVALID_TOCKEN = 0;
    public const int ERR_CODE_INSUFFICIENT_MONEY = 101;
    public const int ERR_CODE_INSUFFICIENT_GOLD = 102;
    public const int ERR_CODE_INSUFFICIENT_ENERGY = 104;
    public const int ERR_CODE_ALREADY_HELPED_THIS_FRIEND = 301;
    public const int ERR_CODE_HAVE_NOT_ACCEPTED_PREV_HELP = 302;
    public const int ERR_CODE_ALREADY_HELPED_WITH_THIS_SKILL = 303;
    public const int ERR_CODE_SESSION_LOST = 501;
    public const int ERR_CODE_PLAY_FROM_OTHER_DEVICE = 506;
    public const int ERR_CODE_OLD_CLIENT_VERSION = 507;
    public const int ERR_CODE_SERVER_MAINTENANCE = 510;
    public const int ERR_CODE_USER_HAS_PROGRESS = 511;
    public const int ERR_CODE_BAD_BANK_PAYMENT = 550;
    public const int ERR_CODE_SHOW_NOT_FOUND = 701;

    /// <summary>
    /// One optional handler per request type, indexed by the enum's integer value, so request
    /// values must be below 130 to fit.
    /// </summary>
    private static readonly Action<JSONNode>[] mCustomRequestErrorHandlers = new Action<JSONNode>[130];

    #region Public interface
    /// <summary>
    /// Replaces any handler already set for this request; passing null removes it.
    /// </summary>
    public static void SetCustomRequestHandlerForRequest(RequestBehaviour.Requests req, Action<JSONNode> handler) {
        mCustomRequestErrorHandlers[(int)req] = handler;
    }

	public static void Handle(RequestBehaviour.Requests req, JSONNode userData) {
        // new user is not an error!
        if (userData["status"].Value == "new_user") {
            return;
        }

        // The custom handler does not stop the standard handling below; both run.
        int index = (int)req;
        if (mCustomRequestErrorHandlers[index] != null) {
            mCustomRequestErrorHandlers[index](userData);
        }

        // Without body.code nothing more can be decided, so the raw answer is logged and no window
        // is shown.
        if (!JsonUtils.HasKey(userData, "body") || !JsonUtils.HasKey(userData["body"], "code")) {
            UnityEngine.Debug.LogError("[RequestErrorHandler] userData: " + userData);
            return;
        }

        int code = userData["body"]["code"].AsInt;

        // For example, code 0 or 104 is not in the IsExceptionError list and is logged as an
        // exception, while 102 is not logged.
        if (IsExceptionError(code)) {
            var message = string.Format("Error: req: {0}, code: {1}, json: {2}", req, code, userData);
            UnityEngine.Debug.LogException(new Exception(message));
        }

        // Codes that fall to default, such as 101 or 301, get no window here.
        var isRestartError = false;
        switch (code) {
            case ERR_CODE_INVALID_TOCKEN:
                WinHelper.ShowInfoMessageWithAction("ET_SOCIAL_NEED_TO_LOGIN_FOR_PLAYING", "ET_REBOOT", GameModel.RestartGame);
                isRestartError = true;
                break;
            case ERR_CODE_SESSION_LOST:
                isRestartError = true;
                WinHelper.ShowInfoMessageWithAction("error501Message", "ET_REBOOT", GameModel.RestartGame);
                break;
            case ERR_CODE_PLAY_FROM_OTHER_DEVICE:
                WinHelper.ShowInfoMessageWithAction("error506Message", "ET_REBOOT", GameModel.RestartGame);
                isRestartError = true;
                break;
            // Not treated as a restart error: the server's update data is parsed into the user,
            // marked urgent and shown in the update window.
            case ERR_CODE_OLD_CLIENT_VERSION:
                Singleton<User>.instance.ParseUpdate(userData["body"]["data"]);
                Singleton<User>.instance.update.urgent = true;
                WinHelper.ShowUpdateGameWindow(Singleton<User>.instance.update.imgUrl, true, Singleton<User>.instance.update.messages);
                break;
            case ERR_CODE_SHOW_NOT_FOUND:
                WinHelper.ShowInfoMessageWithAction("ET_ERROR_SHOW_NOT_FOUND", "ET_REBOOT", GameModel.RestartGame);
                isRestartError = true;
                break;
            case ERR_CODE_SERVER_MAINTENANCE:
                WinHelper.ShowInfoMessageWithAction("ET_ERROR_SERVER_MAINTENANCE", "ET_REBOOT", GameModel.RestartGame);
                isRestartError = true;
                break;
            case ERR_CODE_USER_HAS_PROGRESS:
                WinHelper.ShowInfoMessageWithAction("ET_ERR_511_USER_HAS_PROGRESS", "ET_REBOOT", GameModel.RestartGame);
                isRestartError = true;
                break;
            default:
                break;
        }

        // Only the cases that offered a reboot record the whole answer under LogicServerError.
        if (isRestartError) {
            RestartErrorKeeper.AddRestartErrorInfo(RestartErrorKeeper.EErrorType.LogicServerError, userData);
        }
	}
	#endregion

    #region Private methods
    /// <summary>
    /// Returns false for the listed expected or user-facing codes and true for every other code,
    /// including ones this class does not define.
    /// </summary>
    private static bool IsExceptionError(int code) {
        switch (code) {
            case ERR_CODE_PLAY_FROM_OTHER_DEVICE:
            case ERR_CODE_OLD_CLIENT_VERSION:
            case ERR_CODE_SERVER_MAINTENANCE:
            case ERR_CODE_USER_HAS_PROGRESS:
            case ERR_CODE_INSUFFICIENT_MONEY:
            case ERR_CODE_INSUFFICIENT_GOLD:
            case ERR_CODE_HAVE_NOT_ACCEPTED_PREV_HELP:
            case ERR_CODE_SESSION_LOST:
            case ERR_CODE_BAD_BANK_PAYMENT:
            case ERR_CODE_SHOW_NOT_FOUND:
                return false;
            default:
                return true;
        }
    }
    #endregion
}
