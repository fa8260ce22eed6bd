/*
 * Forwards each VK operation from the VKCommunicator base class to a static method of one Java
 * class through Unity's Android bridge, passing the request as a JSON string. ForceLogout is the
 * exception and passes nothing. The Java class handle is created in InternalAwake and is the only
 * state, so every CallNative override relies on InternalAwake having run first.
 */
using UnityEngine;

namespace UnityVKPluginNS.Android {
    public class VKAndroidCommunicator : VKCommunicator {
        private const string JAVA_CLASS_NAME = "com.gallator.vk.unity.VKUnityCommunicator";
        private const string JAVA_METHOD_NAME_INIT = "UnityCall_Init";
        private const string JAVA_METHOD_NAME_FORCE_LOGOUT = "UnityCall_ForceLogout";
        private const string JAVA_METHOD_NAME_CALL_API = "UnityCall_CallAPI";
        private const string JAVA_METHOD_NAME_AUTHORIZE = "UnityCall_Authorize";
        private const string JAVA_METHOD_NAME_OPEN_SHARE_DIALOG = "UnityCall_OpenShareDialog";

        /// <summary>
        /// Handle to the Java class; it stays null until InternalAwake assigns it.
        /// </summary>
        private AndroidJavaClass mJavaCommunicator;

        protected override void InternalAwake() {
            mJavaCommunicator = new AndroidJavaClass( JAVA_CLASS_NAME );
        }

        protected override void CallNativeInit( string jsonStr ) {
            mJavaCommunicator.CallStatic( JAVA_METHOD_NAME_INIT, jsonStr );
        }

        protected override void CallNativeAuthorize( string jsonStr ) {
            mJavaCommunicator.CallStatic( JAVA_METHOD_NAME_AUTHORIZE, jsonStr );
        }

        protected override void CallNativeCallAPI( string jsonStr ) {
            mJavaCommunicator.CallStatic( JAVA_METHOD_NAME_CALL_API, jsonStr );
        }

        /// <summary>
        /// Unlike the other calls, this one sends no arguments to Java.
        /// </summary>
        protected override void CallNativeForceLogout() {
            mJavaCommunicator.CallStatic( JAVA_METHOD_NAME_FORCE_LOGOUT );
        }

        protected override void CallNativeOpenShareDialog( string jsonStr ) {
            mJavaCommunicator.CallStatic( JAVA_METHOD_NAME_OPEN_SHARE_DIALOG, jsonStr );
        }
    }
}
