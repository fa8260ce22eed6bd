/*
 * Sits between request callers and the transport. It wraps calls into ServerRequest objects, hands
 * them to the current IRequestSender and parses each batch answer. The answer is a JSON array
 * whose elements match, in order, every command body sent. Each successful element goes to the
 * handler registered for its request index, plus any extraData handling; each failed one goes to
 * the error handler. Each ServerRequest's sender is notified once, after all its commands. The
 * sender starts as a DoubleRequestSender over two RequestSender instances, can be replaced by
 * wrapping, and every replacement gets parseAnswer as its answer handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using winSystem;

public class ServerCommunicator {
	public delegate void AnswerHandler(IList<ServerRequest> a_requests, string a_answer, float a_requestTime);

	/// <summary>
	/// Indexed by request enum value; a null slot means only extraData is processed for that
	/// request's answer.
	/// </summary>
	private RequestBehaviour.RequestHandler[] m_Handlers;
	private RequestBehaviour.ErrorHandler m_ErrorHandler;
    private RequestBehaviour.RequestHandler m_ExtraHandler;
	private Action mOnRequestsComplete;

    private IRequestSender m_Sender;
	private Communication.DoubleRequestSender mDoubleSender;

    public ServerCommunicator(RequestBehaviour.RequestHandler[] handlers, RequestBehaviour.ErrorHandler errorHandler, RequestBehaviour.RequestHandler extraHandler) {
        m_Handlers = handlers;
		m_ErrorHandler = errorHandler;
        m_ExtraHandler = extraHandler;
		mDoubleSender = new Communication.DoubleRequestSender(new RequestSender(), new RequestSender());
		m_Sender = mDoubleSender;
        m_Sender.SetAnswerHandler(parseAnswer);
        // Destroyable senders are detached whenever a scene unloads, so answers do not reach them
        // afterward.
        Singleton<SceneTeleporter>.instance.OnSceneUnloaded += ClearDestroyableSenders;
    }

    public static event Action OnServerAnswerError;


    public void SetHandler(int reqIndex, RequestBehaviour.RequestHandler handler) {
        m_Handlers[reqIndex] = handler;
    }

	public void RemoveWaitForAllRequestsCallback(Action callback) {
		mOnRequestsComplete -= callback;
	}

	/// <summary>
	/// Runs the callback at once if nothing is pending. Otherwise callbacks collect until the
	/// loader's next onLoaded, which schedules them all as one call.
	/// </summary>
	public void WaitForAllRequestsComplete(Action callback) {
		var loader = m_Sender.GetLoader();
		if (loader.inProgress) {
            mOnRequestsComplete += callback;
			loader.onLoaded += OnLoaded;
		} else {
			callback();
		}
	}

	public ILoadable GetRequestLoader() {
		return m_Sender.GetLoader();
	}

    /// <summary>
    /// The new sender receives the current one to wrap and takes over sending, so the answer
    /// handler must be set again on it.
    /// </summary>
    public void WrapSender(IRequestSender newSender) {
        newSender.Wrap(m_Sender);

        m_Sender = newSender;
        m_Sender.SetAnswerHandler(parseAnswer);
    }

    /// <summary>
    /// Whatever Unwrap returns becomes the current sender and receives parseAnswer.
    /// </summary>
    public void UnwrapSender(bool termination) {
        m_Sender = m_Sender.Unwrap(termination);

        m_Sender.SetAnswerHandler(parseAnswer);
    }
    
    public void SetSID(string value) {
        m_Sender.SetSID(value);
    }

    public void Send(RequestBehaviour.Requests req, IGetRequestAnswer sender, params object[] par) {
        RequestFormat rf = new RequestFormat(req, par);
        ServerRequest singleRequest = new ServerRequest(sender, rf);
        m_Sender.AddRequest(singleRequest);
    }

    public void SendSeveral(IGetRequestAnswer sender, RequestFormat[] requests) {
        ServerRequest several = new ServerRequest(sender, requests);
        m_Sender.AddRequest(several);
    }

	public void SendReadyRequest(IGetRequestAnswer sender, RequestFormat request) {
		ServerRequest several = new ServerRequest(sender, request);
		m_Sender.AddRequest(several);
	}

    public void SendReadyRequest(RequestBehaviour.Requests req, string data, IGetRequestAnswer sender) {
        RequestFormat rf = new RequestFormat(req, data);
        ServerRequest several = new ServerRequest(sender, rf);
        m_Sender.AddRequest(several);
    }

    public void SendUnknownReadyRequest(string req, string data, IGetRequestAnswer sender) {
        RequestFormat rf = new RequestFormat(req, data);
        ServerRequest several = new ServerRequest(sender, rf);
        m_Sender.AddRequest(several);
    }

	/// <summary>
	/// Goes straight to the DoubleRequestSender, bypassing any sender wrapped around it.
	/// </summary>
	public void SendMinorReadyRequest(RequestBehaviour.Requests req, string data, IGetRequestAnswer sender) {
		RequestFormat rf = new RequestFormat(req, data);
		var requestData = new ServerRequest(sender, rf);
		mDoubleSender.AddMinorRequest(requestData);
	}

    public void ClearSender(IGetRequestAnswer sender) {
        m_Sender.ClearSender(sender);
    }

	public void Reset() {
        // Clears the session id on the current sender before resetting it.
        m_Sender.SetSID(null);
        m_Sender.Reset();
        ClearDestroyableSenders();
	}


    #region Private methods
    private void ClearDestroyableSenders() {
        m_Sender.ClearDestroyableSenders();
    }

    private void parseAnswer(IList<ServerRequest> a_requests, string a_answer, float a_requestTime) {
        // not requests
        if (a_requests.Count == 0) {
            Debug.LogException(new Exception("[ServerCommunicator] empty requests array for answer: " + a_answer));
        }

        try {
            // exception here means that server returns some invalid json
            JSONNode userData;
            try {
                userData = JSON.Parse(a_answer);
                // Rejects a non-array answer, or one with fewer elements than there are
                // ServerRequest objects in the batch. The thrown message includes the last request
                // body and the raw answer.
                if (!JsonUtils.IsArray(userData) || a_requests.Count > userData.Count) {
                    var message = new StringBuilder();
                    message.AppendLine("[ServerCommunicator] invalid server answer:");
                    m_Sender.AddLastRequestInfo(message);

                    message.AppendLine("answer = ");
                    message.AppendLine(a_answer);
                    throw new Exception(message.ToString());
                }
            }
            catch {
                // Records any parse failure as an invalid answer, then rethrows to the outer
                // catch.
                RestartErrorKeeper.AddRestartErrorInfo(RestartErrorKeeper.EErrorType.InvalidServerAnswerError, a_answer);
                throw;
            }

            int dataIndex = 0;      // искомый ключ

            List<string> completedRequests = new List<string>();
            for (int i = 0; i < a_requests.Count; i++) {
                ServerRequest request = a_requests[i];
                // dataIndex runs across all commands of all requests, matching the body order
                // RequestSender used. The continue for unknown requests still advances it through
                // the loop's increment, so later positions stay aligned.
                for (int j = 0; j < request.indexes.Count; j++, dataIndex++) {
                    int requestIndex = request.indexes[j];
                    if (requestIndex == RequestFormat.UNKNOWN_REQUEST) {
                        continue;
                    }

                    RequestBehaviour.Requests curReq = (RequestBehaviour.Requests)requestIndex;
                    completedRequests.Add(curReq.ToString());

                    // For example, requests with indexes [A] and [B, C] read elements 0, 1 and 2.
                    JSONNode dataItem = userData[dataIndex];
                    string status = (string)dataItem["status"];
                    if (status != "success") {
                        // A new user is not passed to the error handler; the request only gets
                        // error code 100500.
                        if (status == "new_user") {
                            request.SetErrorCode(100500);
                        }
                        else {
                            m_ErrorHandler(curReq, dataItem);
                            // Falls back to 0 if reading body.code throws.
                            int errorCode = 0;
                            try {
                                errorCode = dataItem["body"]["code"].AsInt;
                            }
                            catch {
                                Debug.LogWarning("[ServerCommunicator] doesn't have 'code' field");
                            }

                            // The code is set per command but stored per ServerRequest, so the
                            // last failing command in a batch decides the code its sender sees.
                            request.SetErrorCode(errorCode);
                        }
                    }
                    else {
                        // Handler exceptions are logged and do not stop the remaining commands.
                        try {
                            if (m_Handlers[requestIndex] != null)
                                m_Handlers[requestIndex](dataItem);
                            JSONNode receivedExtraData;
                            if (JsonUtils.TryGetValue(dataItem, "extraData", out receivedExtraData)) {
                                m_ExtraHandler(receivedExtraData);
                                HandleCallbacks(receivedExtraData);
                            }
                        }
                        catch (Exception ex) {
                            Debug.LogException(ex);
                        }
                    }
                }

                // Called once per ServerRequest after all its commands, even when one of them
                // failed.
                try {
                    request.NotifySender();
                }
                catch (Exception ex) {
                    Debug.LogException(ex);
                }
            }

            // Reached only when the whole answer was processed; lists the names of all known
            // requests in the batch.
            GameEventsDispatcher.DispatchRequestsComplete(completedRequests.ToArray(), a_requestTime);
        }
        catch (Exception ex) {
            // Any exception that reaches here shows a server error window whose button restarts
            // the game, then raises OnServerAnswerError; an invalid answer is one such case.
            WinHelper.ShowInfoMessageWithAction("ET_SERVER_ERROR", "ET_REBOOT", GameModel.RestartGame);
            Debug.LogException(ex);
            SaveCalls.Call(OnServerAnswerError);
        }
    }

	private void OnLoaded(ILoadable loader) {
		// All callbacks collected in WaitForAllRequestsComplete are scheduled as one call; the
		// list is then emptied and this handler detached.
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(mOnRequestsComplete);
		mOnRequestsComplete = null;
		loader.onLoaded -= OnLoaded;
	}
	
    private void HandleCallbacks(JSONNode data) {
		JSONNode callbacksRoot;
        // Looks for a "callbacks" array in extraData. Each entry's "command" must name a request
        // enum value, and its "result" goes to that request's handler; unknown names are skipped.
        if (!JsonUtils.TryGetValue(data, "callbacks", out callbacksRoot))
			return;
		JSONArray callbacks = callbacksRoot.AsArray;
        for (int i = 0; i < callbacks.Count; i++) {
            string command = callbacks[i]["command"];
			RequestBehaviour.Requests request;
			if (!StringUtils.TryParseEnum(command, out request)) {
				continue;
			}
            int requestIndex = (int)request;
			if (m_Handlers[requestIndex] != null) {
                m_Handlers[requestIndex](callbacks[i]["result"]);
            }
        }
    }
    #endregion

}
