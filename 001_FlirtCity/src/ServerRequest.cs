/*
 * Groups request bodies sent together, their request indexes in the same order, and the caller
 * that should hear the answer. The sender can be detached while the request is queued or in
 * flight, and NotifySender then does nothing. When it does notify, it passes the error code set
 * during parsing.
 */
using System.Collections.Generic;

public class ServerRequest {

    public List<string> bodies { get; private set; }
    public List<int> indexes { get; private set; }

    public ServerRequest(IGetRequestAnswer requestSender, RequestFormat[] requests) {
        Init(requestSender);

        for(int i = 0; i < requests.Length; ++i) {
            AddCommand(requests[i]);
        }
    }

    public ServerRequest(IGetRequestAnswer requestSender, RequestFormat rf) {
        Init(requestSender);
        AddCommand(rf);
    }

    public bool hasSender {
        get { return mSender != null; }
    }

    public void ClearSenderIfEquals(IGetRequestAnswer requestSender) {
        if (requestSender == mSender) {
            mSender = null;
        }
    }

    /// <summary>
    /// Without forced, only senders whose isDestroyable is true are dropped.
    /// </summary>
    public void ClearSender(bool forced) {
        if (hasSender) {
            if (forced || mSender.isDestroyable) {
                mSender = null;
            }
        }
    }

    public void NotifySender() {
        if (mSender == null) return;
        // Converts the stored indexes back to enum values, including -1 for requests built from a
        // plain name.
        var requests = new RequestBehaviour.Requests[indexes.Count];
        for (int i = 0; i < indexes.Count; i++) {
            requests[i] = (RequestBehaviour.Requests)indexes[i];
        }
        mSender.HandleAnswer(requests, mErrorCode);
    }

    public void SetErrorCode(int code) {
        mErrorCode = code;
    }

    #region Private methods and fields
    private IGetRequestAnswer mSender;
    /// <summary>
    /// Stays 0 unless SetErrorCode is called; the last call wins.
    /// </summary>
    private int mErrorCode;
    
	private void Init(IGetRequestAnswer requestSender) {
        mSender = requestSender;
        indexes = new List<int>();
        bodies = new List<string>();
	}
	
    private void AddCommand(RequestFormat rf) {
        bodies.Add(rf.body);
        indexes.Add(rf.index);
    }
    #endregion
}
