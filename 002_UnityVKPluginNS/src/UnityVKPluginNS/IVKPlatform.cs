/*
 * Contract for a VK platform backend, with calls to initialize, authorize, log out, call API
 * methods and open a share dialog, and events for their results. Request and OpenShareDialog take
 * a requestID, and the response, error and share-result events carry an int alongside their
 * payload.
 */
using System;
using System.Collections.Generic;

namespace UnityVKPluginNS {
	public interface IVKPlatform {
		event Action<VKAccessToken> OnTokenHasExpired;
        event Action<VKAccessToken> OnReceivedNewToken;
        event Action<int,VKResponse> OnApiResponse;
        event Action<int,VKError> OnApiError;
        event Action<int,VKShareDialogResult> OnShareDialogResult;
		
        event Action<bool,VKAccessToken> OnInitComplete;
        event Action<bool,VKAccessToken> OnAuthComplete;
		
		void Init( string appID, string[] permissions );
		void ForceLogout();
        void Authorize( string[] permissions );
		void Request( string method, IDictionary<string,string> parameters, int requestID );
		void OpenShareDialog( IDictionary<string,string> parameters, int requestID );
	}
}
