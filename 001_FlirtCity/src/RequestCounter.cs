/*
 * Tracks how many sends made through it still await an answer and raises OnRequestsCompleted when
 * that count returns to zero. Every Send or SendSeveral adds one. Each HandleAnswer call forwards
 * the answer through OnHandleAnswer and then removes one. Clear detaches it from RequestBehaviour
 * and zeroes the count.
 */
using System;

public class RequestCounter : IGetRequestAnswer {
	private int mReqCount;
    private bool mIsDestroyable;

    public RequestCounter(bool destroyable) {
        mIsDestroyable = destroyable;
    }

    public event Action OnRequestsCompleted;
    public event Action<RequestBehaviour.Requests[], int> OnHandleAnswer;

    public bool inProgress {
        get { return mReqCount > 0; }
    }

	public void Send(RequestBehaviour.Requests type, params object[] par) {
		mReqCount++;
        SingletonBehaviour<RequestBehaviour>.instance.Send(type, this, par);
	}

    /// <summary>
    /// The whole batch counts as a single pending send.
    /// </summary>
    public void SendSeveral(RequestFormat[] requests) {
        mReqCount++;
        SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(this, requests);
    }

	public void Clear() {
		SingletonBehaviour<RequestBehaviour>.instance.ClearSender(this);
		mReqCount = 0;
	}

    #region IGetRequestAnswer delegation

    void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode) {
        SaveCalls.Call(OnHandleAnswer, requests, errorCode);
		mReqCount--;
		if(mReqCount == 0) {
            SaveCalls.Call(OnRequestsCompleted);
		}
	}

    /// <summary>
    /// Set once in the constructor; ServerRequest.ClearSender(false) drops only senders that report
    /// true here.
    /// </summary>
    bool IGetRequestAnswer.isDestroyable {
        get { return mIsDestroyable; }
    }

    #endregion
}
