/*
 * Shows a full-screen IMGUI form where a VK token and user ID can be fetched, restored from
 * PlayerPrefs or typed in by hand. ShowLogin sets the login URL and makes the login state current,
 * and OnGUI then draws that state every frame. Pressing login makes the state raise OnComplete,
 * which clears the current state to hide the form and raises OnLoginClick. Callers then read token
 * and userID, which pass straight through to the login state.
 */
using System;
using UnityEngine;

namespace UnityVKPluginNS {
    public class VKMockInterface : MonoBehaviour {
        public event Action OnLoginClick;
        /// <summary>
        /// Base for screens drawn inside the full-screen area; a subclass calls CallComplete to
        /// tell the owner it is done.
        /// </summary>
        private abstract class ViewState {
            public event Action OnComplete;

            public abstract void OnGUI();

            /// <summary>
            /// Minimum row height is a tenth of the screen, using integer division, so a 1080-pixel
            /// screen gives 108 and a 1085-pixel screen also gives 108.
            /// </summary>
            protected GUILayoutOption minHeightOption
            {
                get { return GUILayout.MinHeight( Screen.height /10 ); }
            }

            protected void CallComplete() {
                if( OnComplete != null )
                    OnComplete();
            }
        }
        private class LoginState : ViewState {
            /// <summary>
            /// PlayerPrefs keys that hold the last saved token, the user ID and the save time as
            /// DateTime ticks.
            /// </summary>
            private const string KEY_TOKEN = "vk.mock.token";
            private const string KEY_USER_ID = "vk.mock.user.id";
            private const string KEY_SAVED_TIME = "vk.mock.time";

            private string mLoginURL;

            private string mToken;
            private string mUserID;

            public LoginState() {
                mToken = string.Empty;
                mUserID = string.Empty;
            }

            public void SetLoginURL(string value) {
                mLoginURL = value;
            }

            public string token {
                get { return mToken; }
            }

            public string userID {
                get { return mUserID; }
            }

            public override void OnGUI() {
                GUILayout.BeginVertical(GUI.skin.box);

                if( GUILayout.Button( "get token" ,minHeightOption)) {
                    Application.OpenURL( mLoginURL );
                }
                if( GUILayout.Button( "try restore token" ,minHeightOption)) {
                    // A missing or unparsable save time leaves ticks at 0, which makes the elapsed
                    // time huge, so nothing is restored.
                    long ticks = 0;
                    long.TryParse( PlayerPrefs.GetString(KEY_SAVED_TIME), out ticks );

                    // Restores only a save under 23 hours old; a save from 22.5 hours ago is
                    // restored, but one from exactly 23 hours ago is not.
                    if( new TimeSpan( DateTime.Now.Ticks - ticks ).TotalHours < 23 ) {
                        mToken = PlayerPrefs.GetString(KEY_TOKEN);
                        mUserID = PlayerPrefs.GetString(KEY_USER_ID);
                    }
                }

                GUILayout.Label("token:");
                // Writing the TextField result back each frame is what keeps the user's typing.
                mToken = GUILayout.TextField( mToken ,minHeightOption);
                GUILayout.Label("user ID:");
                mUserID = GUILayout.TextField( mUserID ,minHeightOption);

                // The login button appears only once both fields are non-empty.
                if( !string.IsNullOrEmpty(mToken) && !string.IsNullOrEmpty(mUserID)) {
                    if( GUILayout.Button( "login" ,minHeightOption)) {

                        // Saves only when the token differs from the stored one. Logging in again
                        // with the same token keeps the old save time, so the 23-hour window
                        // counts from the first save.
                        if( mToken != PlayerPrefs.GetString( KEY_TOKEN ) ) {
                            PlayerPrefs.SetString( KEY_TOKEN, mToken );
                            PlayerPrefs.SetString( KEY_USER_ID, mUserID );
                            PlayerPrefs.SetString( KEY_SAVED_TIME, DateTime.Now.Ticks.ToString() );
                        }

                        CallComplete ();
                    }
                }
                GUILayout.EndVertical();
            }
        }

        private LoginState mLoginState;
        private ViewState mCurState;

        /// <summary>
        /// Subscribes once; the same LoginState is reused on every ShowLogin, so its fields keep
        /// earlier input.
        /// </summary>
        private void Awake() {
            mLoginState = new LoginState();
            mLoginState.OnComplete += OnLoginFinishClick;
        }

        private void OnGUI() {
            // Nothing is drawn while no state is current, and that is how the form is hidden after
            // login.
            if( mCurState != null ) {
                GUILayout.BeginArea( new Rect(0f,0f, Screen.width, Screen.height) );
                mCurState.OnGUI();
                GUILayout.EndArea();
            }

        }

        public void ShowLogin( string loginURL ) {
            mCurState = mLoginState;
            mLoginState.SetLoginURL( loginURL );
        }

        public string token {
            get { return mLoginState.token; }
        }

        public string userID {
            get { return mLoginState.userID; }
        }

        /// <summary>
        /// Clearing the state before raising OnLoginClick hides the form; listeners then read token
        /// and userID.
        /// </summary>
        private void OnLoginFinishClick() {
            mCurState = null;
            if( OnLoginClick != null )
                OnLoginClick();
        }
    }
}
