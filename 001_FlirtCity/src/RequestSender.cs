/*
 * Queues server requests and sends them one batch at a time over a RequestWWW. New requests go to
 * a pending list. When nothing is in flight, send swaps that list in as the active batch, joins
 * all bodies into one JSON array and posts it to a URL listing every command. The answer goes to
 * the handler set through SetAnswerHandler; the batch is then cleared and anything queued
 * meanwhile is sent next. The loading icon stays locked from the first request until the queue
 * drains, and a connection error drops everything and hands off to ConnectionErrorHandler.
 */
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using System;
using winSystem;

public class RequestSender : IRequestSender, ILoadable {
	private const string KEY_LOAD_ICON = "RequestSender";

	/// <summary>
	/// m_ActiveRequests is the batch in flight and m_Requests collects requests added meanwhile;
	/// send makes the two lists trade places.
	/// </summary>
	private List<ServerRequest> m_ActiveRequests;
	private List<ServerRequest> m_Requests;
    private int m_ErrorCount;
    private ServerCommunicator.AnswerHandler m_ParseAnswer = null;
	/// <summary>
	/// Reused for each request body and kept afterward, so AddLastRequestInfo can report the last
	/// body sent.
	/// </summary>
	private StringBuilder mStringBuilder;
	private List<RequestBehaviour.Requests> mTempCommandList;

	private RequestWWW	m_WWW;
    
	private Communication.ConnectionErrorHandler mConnectionErrorHandler;


    public RequestSender() {
        m_WWW = new RequestWWW(onConnectionError, onRequestComplete);
        mStringBuilder = new StringBuilder();
        m_ActiveRequests = new List<ServerRequest>();
        m_Requests = new List<ServerRequest>();
        mConnectionErrorHandler = new Communication.ConnectionErrorHandler();
		mTempCommandList = new List<RequestBehaviour.Requests>();
	}


    #region ILoadable
    public event Action<ILoadable> onLoaded;

    /// <summary>
    /// True while anything is queued or in flight; this decides when the loading icon is locked.
    /// </summary>
    public bool inProgress {
        get { return m_Requests.Count > 0 || m_ActiveRequests.Count > 0; }
    }
    #endregion


    #region IRequestSender
    public ILoadable GetLoader() { return this; }

    public void Wrap(IRequestSender toWrap) {
        //stub
    }

    public IRequestSender Unwrap(bool termination) {
        //stub
        return null;
    }

    public void SetAnswerHandler(ServerCommunicator.AnswerHandler parseAnswer) {
        m_ParseAnswer = parseAnswer;
    }

    public bool hasSID {
        get { return m_WWW.hasSID; }
    }

    public void SetSID(string value) {
        m_WWW.SetSID(value);
    }

    public void AddRequest(ServerRequest sr) {
        // Runs before the add, so inProgress still describes the queue without this request.
        CheckLockKeyBeforeAddingRequests();

        m_Requests.Add(sr);
        // If a batch is already in flight this only queues; the request is sent after that batch's
        // answer.
        send(false);
    }

    public void AddRequests(List<ServerRequest> requests) {
        CheckLockKeyBeforeAddingRequests();

        m_Requests.AddRange(requests);
        send(false);
    }

    /// <summary>
    /// Drops queued and in-flight requests without notifying their senders and aborts the current
    /// web request.
    /// </summary>
    public void Reset() {
        m_ActiveRequests.Clear();
        m_Requests.Clear();
        m_WWW.Reset();
        mConnectionErrorHandler.Reset();
    }

    /// <summary>
    /// Only senders that report isDestroyable are detached; the requests themselves stay queued.
    /// </summary>
    public void ClearDestroyableSenders() {
        for (int i = 0; i < m_ActiveRequests.Count; ++i) {
            m_ActiveRequests[i].ClearSender(false);
        }

        for (int i = 0; i < m_Requests.Count; ++i) {
            m_Requests[i].ClearSender(false);
        }
    }

    public void ClearSender(IGetRequestAnswer sender) {
        for (int i = 0; i < m_ActiveRequests.Count; ++i) {
            m_ActiveRequests[i].ClearSenderIfEquals(sender);
        }

        for (int i = 0; i < m_Requests.Count; ++i) {
            m_Requests[i].ClearSenderIfEquals(sender);
        }
    }

    /// <summary>
    /// Writes only whether a SID is set, not its value.
    /// </summary>
    public void AddLastRequestInfo(System.Text.StringBuilder sb) {
        sb.AppendLine(m_WWW.hasSID ? "sid = <set>" : "sid = <none>");
        sb.AppendLine("request = ");

        sb.Append(mStringBuilder);
        sb.AppendLine();
    }
    #endregion


    #region Private methods
    // lock window before send request
    private void CheckLockKeyBeforeAddingRequests() {
        // Locks only on the change from idle to busy, so one lock key covers a whole run of
        // batches until onRequestComplete unlocks it.
        if (!inProgress) {
			ResourceSingletonBehaviour<PermanentWindows>.instance.loadingIcon.Lock(KEY_LOAD_ICON);
        }
    }

    private void send(bool repeat) {
		// Without a connection every queued request is discarded rather than kept for later.
		if (!SingletonBehaviour<RequestBehaviour>.instance.TestInternetConnection()) {
			Reset();
			return;
		}

        // With repeat the current active batch is posted again as it is. Otherwise a new batch
        // starts only when none is active.
        if (!repeat) {
            // queue is busy
            if (m_ActiveRequests.Count > 0) {
                UnityEngine.Debug.Log("[ServerCommunicator] request in progress " + (RequestBehaviour.Requests)m_ActiveRequests[0].indexes[0]);
                return;
            }

            // Swapping instead of copying turns the old, empty active list into the new pending
            // list.
            var temp = m_ActiveRequests;
            m_ActiveRequests = m_Requests;
            m_Requests = temp;
        }

		// create all requests from list to array
		mStringBuilder.Length = 0;
		mStringBuilder.Append("[");
		for (int i = 0; i < m_ActiveRequests.Count; ++i) {
			for (int j = 0; j < m_ActiveRequests[i].bodies.Count; ++j) {
				// Bodies from all requests are joined in order, so requests with bodies [a] and
				// [b, c] produce "[a, b, c]"; the answer parser relies on this order.
				if (i > 0 || j > 0)
					mStringBuilder.Append(", ");
				mStringBuilder.Append(m_ActiveRequests[i].bodies[j]);
			}
		}
		mStringBuilder.Append("]");
        byte[] bytesArray = Encoding.UTF8.GetBytes(mStringBuilder.ToString());
        string url = BuildServerUrl(m_ActiveRequests);
        
        m_WWW.Send(url, bytesArray);
    }

	// fail request
	private void onConnectionError () {
		// Copied first because Reset clears the list that the error report needs.
		var sentRequests = new List<ServerRequest>(m_ActiveRequests);
		Reset();
		mConnectionErrorHandler.Run("ET_ERROR_SERVER_MAINTENANCE", RestartErrorKeeper.GenerateRestartErrorInfo(RestartErrorKeeper.EErrorType.ServerNotReachable, sentRequests), true); 
	}

	// success request
	private void onRequestComplete (string aText, float a_requestTime) {
        // The finally block clears the batch even if the handler throws, so a failing handler
        // never leaves the answered batch marked as in flight.
        try {
            m_ParseAnswer(m_ActiveRequests.AsReadOnly(), aText, a_requestTime);
        } finally {
            m_ActiveRequests.Clear();
        }

        // time to send next request
        if (m_Requests.Count > 0) {
            send(false);
        }
        else {
            ResourceSingletonBehaviour<PermanentWindows>.instance.loadingIcon.Unlock(KEY_LOAD_ICON);
            SaveCalls.Call(onLoaded, this);
        }
    }

	/// <summary>
	/// Flattens the command indexes of every request, in body order, into the list the URL is built
	/// from.
	/// </summary>
	private string BuildServerUrl(List<ServerRequest> requests) {
		mTempCommandList.Clear();
		for (int i = 0; i < requests.Count; ++i) {
			ServerRequest serverRequest = requests[i];
			for (int j = 0; j < serverRequest.indexes.Count; ++j) {
				mTempCommandList.Add((RequestBehaviour.Requests)serverRequest.indexes[j]);
			}
		}
		return Communication.RequestURL.GetGameURL(mTempCommandList);
	}
    #endregion
}
