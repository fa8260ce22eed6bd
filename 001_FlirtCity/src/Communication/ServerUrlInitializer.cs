/*
 * Fetches remote configuration once by POSTing a small JSON description of the build to a settings
 * endpoint and polling the result every frame. Run only prepares the body and subscribes to the
 * update tick. The request itself starts on the first tick that has network reachability. When it
 * finishes, a response whose status is ok has its data node stored in the static configData, any
 * other outcome is logged, and OnComplete fires in both cases.
 */
namespace Communication {
    using UnityEngine;
    using System;
    using System.Text;
    using SimpleJSON;

    public class ServerURLInitializer {
        private const string KEY_PROJECT = "project";
        private const string KEY_VERSION = "version";
        private const string KEY_ENV = "env";
        private const string KEY_PLATFORM = "platform";
        private const string KEY_SOCIAL = "social";
        private const string KEY_STATUS = "status";
        private const string KEY_DATA = "data";
        private const string KEY_ERROR_MSG = "errorMsg";
        private const string KEY_ERROR_CODE = "errorCode";
        private const string STATUS_OK = "ok";
        private const string STATUS_ERROR = "error";
        private const string ENV = "release";
        private const string PLATFORM = "android";
        private const string PROJECT = "flirtcity";

        private const string URL = "https://settings.backend.example/";
        public event Action OnComplete;

        /// <summary>
        /// Shared by all instances. A failed request leaves it at its previous value, which is null
        /// at first.
        /// </summary>
        private static JSONNode sConfigData;

        public static JSONNode configData {
            get { return sConfigData; }
        }

        private byte[] mByteBody;
        private WWW mWWW;

        public bool isCompleted {
            get { return mIsCompleted; }
        }

        private bool mIsCompleted;

        public void Run() {

            JSONClass jSONClass = new JSONClass();
            jSONClass.Add(KEY_PROJECT, PROJECT);
            jSONClass.Add(KEY_VERSION, "2.6.26");
            jSONClass.Add(KEY_ENV, ENV);
            jSONClass.Add(KEY_PLATFORM, PLATFORM);
            jSONClass.Add(KEY_SOCIAL, "vk");
            // The body is kept until the response is handled. Passing it to WWW makes the request
            // a POST.
            mByteBody = Encoding.UTF8.GetBytes(jSONClass.ToString());
            SingletonBehaviour<EventDispatcher>.instance.OnUpdate += OnUpdate;
        }

        private void OnUpdate() {

            if(mWWW == null) {
                // With no network the request is not created, and the check repeats on the next
                // frame.
                if(Application.internetReachability == NetworkReachability.NotReachable)
                    return;
                mWWW = new WWW(URL, mByteBody);
            }

            if(!mWWW.isDone) {
                return;
            }
            // Set on both success and failure, so it means finished, not succeeded.
            mIsCompleted = true;
            SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;

            if(string.IsNullOrEmpty(mWWW.error)) {
                try {
                    JSONNode result = JSON.Parse(mWWW.text);
                    // A non-ok status is turned into an exception so it shares the logging path
                    // with parse errors, with the full response text as the message.
                    if(result[KEY_STATUS].Value != STATUS_OK) {
                        throw new Exception(mWWW.text);
                    }
                    ServerURLInitializer.sConfigData = result[KEY_DATA];                    
                } catch(Exception e) {
                    Debug.LogException(e);
                }
            } else {
                Debug.LogError("[ServerUrlInitializer] www error: " + mWWW.error);
            }

            mWWW.Dispose();
            mWWW = null;
            mByteBody = null;
            SaveCalls.Call (OnComplete);
        }

        private bool inProgress {
            get {
                return mWWW != null || mByteBody != null;
            }
        }
    }
}
