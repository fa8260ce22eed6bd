/*
 * Runs one POST at a time through UnityWebRequest and polls it every frame through
 * EventDispatcher.OnUpdate, sending the session id as the Cookie header when one is set. On
 * completion it calls the success callback with the response text and the elapsed time. A network
 * error, or download progress that stays unchanged longer than RequestTimeout's current value,
 * calls the error callback instead.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class RequestWWW {
    private RequestTimeout m_Timeout;

    private string m_SID;
	
    private UnityWebRequest m_WWW;

    // callbacks
    private Action m_OnConnectionError;
    private Action<string, float> m_OnRequestComplete;

    private float m_RequestTime;
    
    //timeout check
    private float m_StackTime;
    /// <summary>
    /// Last seen download progress; m_StackTime counts how long it has stayed the same.
    /// </summary>
    private float m_Progress;


    public RequestWWW(Action aOnConnectionError, Action<string, float> aOnRequestComplete) {
        m_Timeout = new RequestTimeout();
        m_OnConnectionError = aOnConnectionError;
        m_OnRequestComplete = aOnRequestComplete;
    }


    public bool hasSID {
        get { return !string.IsNullOrEmpty(m_SID); }
    }

    public string sid { get { return m_SID; } }

    public void SetSID(string aSID) {
        m_SID = aSID;
		GameEventsDispatcher.DispatchNewSessionID(m_SID);
    }

    public void Reset() {
        if(m_WWW != null) {
            Debug.LogWarning("[RequestWWW] reset active request.");
            clearRequest();
        }
    }

    public void Send(string url, byte[] data) {
        m_WWW = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(data));
        if(!string.IsNullOrEmpty(m_SID)) {
			m_WWW.SetRequestHeader("Cookie", m_SID);
        }

        m_WWW.Send();
        // Timing starts from the current frame's delta rather than zero.
        m_RequestTime = Time.deltaTime;
        m_StackTime = m_RequestTime;
        m_Progress = 0;
        // Subscribed once per Send and removed again in clearRequest.
        SingletonBehaviour<EventDispatcher>.instance.OnUpdate += update;
    }

    private void update() {
        if (m_WWW.isDone) {
            if (m_WWW.isError) {
                Debug.LogException(new Exception("[RequestWWW] www error: " + m_WWW.error));
                clearRequest();
                m_OnConnectionError();
            } else {
                // The text is read before clearRequest disposes the request.
                string str = m_WWW.downloadHandler.text;
                // Clearing before the callbacks lets a callback start the next Send without that
                // new request being disposed here.
                clearRequest();
                // The duration is fed into the timeout before the answer is handled, so it shapes
                // the next request's stall limit.
                m_Timeout.OnRequestCompleted(m_RequestTime);
                m_OnRequestComplete(str, m_RequestTime);
            }
        } else {
            m_RequestTime += Time.deltaTime;

            // Any change in progress restarts the stall clock, so the timeout measures time
            // without progress, not total time.
            if (Mathf.Approximately(m_Progress, m_WWW.downloadProgress)) {
                m_StackTime += Time.deltaTime;
            } else {
                m_StackTime = 0;
                m_Progress = m_WWW.downloadProgress;
            }

            if (m_StackTime > m_Timeout.timeoutValue) {
                clearRequest();
                m_OnConnectionError();
            }
        }
    }

    /// <summary>
    /// Unsubscribes first so update is not called again for a disposed request.
    /// </summary>
    private void clearRequest() {
        SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= update;
        m_WWW.Abort();
        m_WWW.Dispose();
        m_WWW = null;
    }
}
