/*
 * Turns each outgoing platform call into a small JSON object, serializes it on one line and hands
 * the string to an abstract native hook that a subclass implements; Awake also defers to the
 * subclass. Answers come back as JSON strings into the private Native* handlers. These parse the
 * string, read fields by the KEY_* names and raise the matching event, passing back the request id
 * so callers can match answers to their Request or OpenShareDialog calls. A field missing from a
 * parsed object reads as 0, false or a null string through the placeholder nodes.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace UnityVKPluginNS
{
	/// <summary>
	/// A VK platform backed by native code: each call goes out as a JSON string through the
	/// CallNative* methods, and the native side answers by sending messages with a JSON string to
	/// this object's Native* methods.
	/// </summary>
	public abstract class VKCommunicator : MonoBehaviour, IVKPlatform
	{
		/// <summary>
		/// These strings are the field names in both directions, so renaming one changes what is
		/// sent and what is read.
		/// </summary>
		private const string KEY_APP_ID = "appId";
		private const string KEY_PERMISSIONS = "permissions";
		private const string KEY_METHOD = "method";
		private const string KEY_PARAMETERS = "parameters";
		private const string KEY_REQUEST_ID = "requestId";
		private const string KEY_SUCCESS = "success";
		private const string KEY_TOKEN = "token";
		private const string KEY_ACCESS_TOKEN = "accessToken";
		private const string KEY_USER_ID = "userId";
		private const string KEY_EMAIL = "email";
		private const string KEY_RESPONSE = "response";
		private const string KEY_ERROR = "error";
		private const string KEY_ERROR_CODE = "errorCode";
		private const string KEY_ERROR_REASON = "errorReason";
		private const string KEY_ERROR_MESSAGE = "errorMessage";
		private const string KEY_POST_ID = "postId";
		private const string KEY_STATUS = "status";

		public event Action<VKAccessToken> OnTokenHasExpired;
		public event Action<VKAccessToken> OnReceivedNewToken;
		public event Action<int, VKResponse> OnApiResponse;
		public event Action<int, VKError> OnApiError;
		public event Action<int, VKShareDialogResult> OnShareDialogResult;
		public event Action<bool, VKAccessToken> OnInitComplete;
		public event Action<bool, VKAccessToken> OnAuthComplete;

		protected abstract void InternalAwake();
		protected abstract void CallNativeInit(string jsonStr);
		protected abstract void CallNativeAuthorize(string jsonStr);
		protected abstract void CallNativeCallAPI(string jsonStr);
		protected abstract void CallNativeForceLogout();
		protected abstract void CallNativeOpenShareDialog(string jsonStr);

		private void Awake()
		{
			InternalAwake();
		}

		public void Init(string appID, string[] permissions)
		{
			JSONClass json = new JSONClass();
			// The string converts implicitly to a JSONData, so a null appID is written as null.
			json[KEY_APP_ID] = appID;
			json[KEY_PERMISSIONS] = ToArray(permissions);
			// With no prefix, ToString writes one line, e.g. Init("123", new[]{"wall"}) sends
			// {"appId":"123","permissions":["wall"]}.
			CallNativeInit(json.ToString());
		}

		public void ForceLogout()
		{
			CallNativeForceLogout();
		}

		public void Authorize(string[] permissions)
		{
			JSONClass json = new JSONClass();
			json[KEY_PERMISSIONS] = ToArray(permissions);
			CallNativeAuthorize(json.ToString());
		}

		public void Request(string method, IDictionary<string, string> parameters, int requestID)
		{
			JSONClass json = new JSONClass();
			json[KEY_METHOD] = method;
			json[KEY_PARAMETERS] = ToObject(parameters);
			// The indexer returns a placeholder tied to json and this key; setting AsInt creates
			// an int node and inserts it, so the id goes out as a bare number, e.g.
			// {"method":"users.get","parameters":{},"requestId":7}.
			json[KEY_REQUEST_ID].AsInt = requestID;
			CallNativeCallAPI(json.ToString());
		}

		public void OpenShareDialog(IDictionary<string, string> parameters, int requestID)
		{
			JSONClass json = new JSONClass();
			json[KEY_PARAMETERS] = ToObject(parameters);
			json[KEY_REQUEST_ID].AsInt = requestID;
			CallNativeOpenShareDialog(json.ToString());
		}

		// Messages from the native side.

		private void NativeInitComplete(string jsonStr)
		{
			JSONNode json = JSON.Parse(jsonStr);
			// A missing success field reads false, and a numeric one counts as true when it is
			// non-zero.
			if (OnInitComplete != null)
				OnInitComplete(json[KEY_SUCCESS].AsBool, ParseToken(json[KEY_TOKEN]));
		}

		private void NativeAuthComplete(string jsonStr)
		{
			JSONNode json = JSON.Parse(jsonStr);
			if (OnAuthComplete != null)
				OnAuthComplete(json[KEY_SUCCESS].AsBool, ParseToken(json[KEY_TOKEN]));
		}

		private void NativeReceivedNewToken(string jsonStr)
		{
			// Token fields are read from the top level of this message, whereas init and auth nest
			// them under "token".
			if (OnReceivedNewToken != null)
				OnReceivedNewToken(ParseToken(JSON.Parse(jsonStr)));
		}

		private void NativeTokenHasExpired(string jsonStr)
		{
			if (OnTokenHasExpired != null)
				OnTokenHasExpired(ParseToken(JSON.Parse(jsonStr)));
		}

		private void NativeApiResponse(string jsonStr)
		{
			JSONNode json = JSON.Parse(jsonStr);
			// A missing requestId reads 0; the response node is passed as it is, or as a
			// placeholder if it is absent.
			if (OnApiResponse != null)
				OnApiResponse(json[KEY_REQUEST_ID].AsInt, new VKResponse(null, json[KEY_RESPONSE]));
		}

		private void NativeApiError(string jsonStr)
		{
			JSONNode json = JSON.Parse(jsonStr);
			// If "error" is absent this is a placeholder, so the code reads 0 and the reason and
			// message read null. The method is read from the top level, not from inside the error.
			JSONNode error = json[KEY_ERROR];
			if (OnApiError != null)
				OnApiError(json[KEY_REQUEST_ID].AsInt, new VKError(error[KEY_ERROR_CODE].AsInt, error[KEY_ERROR_REASON], json[KEY_METHOD], error[KEY_ERROR_MESSAGE]));
		}

		private void NativeShareDialogResult(string jsonStr)
		{
			JSONNode json = JSON.Parse(jsonStr);
			// The post id, status and message are all read from the top level; any that are
			// missing convert to a null string.
			if (OnShareDialogResult != null)
				OnShareDialogResult(json[KEY_REQUEST_ID].AsInt, new VKShareDialogResult(json[KEY_POST_ID], json[KEY_STATUS], json[KEY_ERROR_MESSAGE]));
		}

		private static VKAccessToken ParseToken(JSONNode json)
		{
			// The overloaded == makes a placeholder or a null literal count as null, so
			// {"success":false} yields a null token; the type test also rejects arrays and
			// scalars.
			if (json == null || !(json is JSONClass))
				return null;
			// Missing fields convert to null strings, so a token without accessToken or userId
			// reports isInvalid.
			return new VKAccessToken(json[KEY_ACCESS_TOKEN], json[KEY_USER_ID], json[KEY_EMAIL]);
		}

		private static JSONArray ToArray(string[] values)
		{
			JSONArray array = new JSONArray();
			// A null permissions array is sent as [].
			if (values != null)
			{
				foreach (string v in values)
					array.Add(v);
			}
			return array;
		}

		private static JSONClass ToObject(IDictionary<string, string> values)
		{
			JSONClass obj = new JSONClass();
			if (values != null)
			{
				// Values are always written as quoted strings, even numeric ones like
				// {"count":"10"}; a null value is written as JSON null.
				foreach (KeyValuePair<string, string> pair in values)
					obj[pair.Key] = pair.Value;
			}
			return obj;
		}
	}
}
