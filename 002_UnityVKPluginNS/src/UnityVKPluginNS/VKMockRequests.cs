/*
 * Performs VK API calls as HTTP GETs with Unity's WWW and reports each outcome through events
 * keyed by the caller's requestID. Request fills a URL template and starts the Send coroutine on
 * VKSdk.instance.monoBehaviour. Send waits for the download, parses the JSON and raises
 * OnApiResponse with the "response" node, or OnApiError for anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using SimpleJSON;

namespace UnityVKPluginNS {
    public class VKMockRequests {
        /// <summary>
        /// Placeholders are replaced as plain text; [PARAMETERS] sits right before access_token
        /// because each parameter is written with a trailing '&amp;'.
        /// </summary>
        private const string REQUEST_URL = "https://api.vk.com/method/[METHOD_NAME]?[PARAMETERS]access_token=[ACCESS_TOKEN]&v=5.40";

        public event Action<int,VKResponse> OnApiResponse;
        public event Action<int,VKError> OnApiError;

        public void Request( string token, string method, IDictionary<string,string> parameters, int requestID ) {
            StringBuilder urlBuiler = new StringBuilder( REQUEST_URL );

            urlBuiler.Replace( "[METHOD_NAME]", method );
            urlBuiler.Replace( "[ACCESS_TOKEN]", token );

            StringBuilder parametersBuilded = new StringBuilder();

            // Values are URL-escaped but keys are not; {count: "5"} gives
            // "?count=5&access_token=...", and null parameters give "?access_token=...".
            if( parameters != null ) {
                foreach( KeyValuePair<string, string> pair in parameters ) {
                    parametersBuilded.Append( pair.Key );
                    parametersBuilded.Append( '=' );
                    parametersBuilded.Append( WWW.EscapeURL( pair.Value ) );
                    parametersBuilded.Append( '&' );
                }
            }

            urlBuiler.Replace( "[PARAMETERS]", parametersBuilded.ToString() );

            VKSdk.instance.monoBehaviour.StartCoroutine( Send( urlBuiler.ToString (), requestID ) );
        }

        private IEnumerator Send( string url, int requestID ) {
            WWW www = new WWW( url );

            yield return www;

            try {
                // Network errors, a VK error object and a body with neither node all become
                // exceptions, so one catch reports them.
                if( !string.IsNullOrEmpty( www.error ) )
                    throw new Exception( www.error );

                JSONNode json = SimpleJSON.JSON.Parse( www.text );

                JSONNode responseJson = json.GetValueOrNull( "response" );
				if( responseJson != null ) {
                    VKResponse response = new VKResponse( null, responseJson );
                    OnApiResponse( requestID, response );
                } else {
                    JSONNode errorJson = json.GetValueOrNull( "error" );
                    if( errorJson == null )
                        throw new Exception( "invalid response: " + www.text );

					throw new Exception( errorJson.ToString() );
                }
            } catch( Exception e ) {
                // Every failure is reported with code 0 and only the message text; for a VK error
                // that text is the error node's JSON.
                VKError error = new VKError( 0, null, null, e.Message );
                OnApiError( requestID, error );
            }
        }
    }
}
