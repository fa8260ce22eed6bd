/*
 * Keeps client error reports in a JSON file and sends them to the server as a batch of
 * sysClientError requests. Init waits until the server URL is ready, then registers the result
 * handler, reloads errors saved by an earlier run and schedules a send. Each added error is
 * appended, written to disk and sent; a server answer clears the list and deletes the file. While
 * a send is pending, new errors are dropped, and a new non-empty session ID marks the send as
 * finished and resends everything still stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Communication;
using SimpleJSON;
using UnityEngine;

public static class RestartErrorKeeper {
	
	public enum EErrorType {
		Undefined,
		HttpError,
		LoadBundleError,
		ServerNotReachable,
		InvalidServerAnswerError,
		LogicServerError,
		ClientError,
	}
	
	public struct SErrorData {
		EErrorType errType;
		JSONNode info;
		
		public SErrorData(EErrorType errType, JSONNode info) {
			this.errType = errType;
			this.info = info;
		}

		public void SetErrType(EErrorType type) {
			errType = type;
		}
		
		/// <summary>
		/// Reads the type from its string name and keeps the info node as it is, the reverse of
		/// ToJSON.
		/// </summary>
		public void Parse(JSONNode json) {
			errType = StringUtils.ParseEnum<EErrorType>(json[KEY_TYPE].Value);
			info = json[KEY_INFO];
		}
		
		public JSONNode ToJSON() {
			JSONClass json = new JSONClass();
			json.Add(KEY_INFO, info);
			json.Add(KEY_TYPE, errType.ToString());
			return json;
		}
		
		public string ToJsonStr() {
			return ToJSON().ToString();
		}
		
		/// <summary>
		/// Two reports match when their types agree and their info nodes serialize to the same JSON
		/// text.
		/// </summary>
		public bool Equals(SErrorData other) {
			if (errType != other.errType)
				return false;
			return info.ToString() == other.info.ToString();
		}
	}

	const string KEY_INFO = "info";
	const string KEY_TYPE = "type";
	const string SAVE_FILE_NAME = "restart_errors.data";
	
	static bool sSendingInProgress = false;
	static List<SErrorData> sAllErrorData;
	
	public static void Init() {
		if (initialized)
			return;
		sAllErrorData = new List<SErrorData>();
		if (RequestURL.serverURLInitialized)
			InternalInit();
		else
			RequestURL.OnInitComplete += InternalInit;
	}
	
	static void InternalInit() {
		initialized = true;
		RequestURL.OnInitComplete -= InternalInit;
		SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.sysClientError, HandleRequestResult);
		
		GameEventsDispatcher.OnNewSessionID += OnNewSessionID;
		
		try {
			if (File.Exists(saveFilePath)) {
				JSONNode json = JSON.Parse(File.ReadAllText(saveFilePath));
				for (int i = 0; i < json.Count; ++i) {
					SErrorData info = new SErrorData();
					info.Parse(json[i]);
					sAllErrorData.Add(info);
				}
				// Errors loaded from disk are sent later through a single deferred call rather
				// than during init.
				SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(TrySendRequest);
			}
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	/// <summary>
	/// Builds info as {"requests": [...]}, listing the request-type name of every index of every
	/// given request, in order.
	/// </summary>
	public static SErrorData GenerateRestartErrorInfo(EErrorType errType, IList<ServerRequest> requests) {
		JSONArray reqs = new JSONArray();
		foreach (ServerRequest req in requests) {
			foreach (int sysReq in req.indexes) {
				RequestBehaviour.Requests sysReqType = (RequestBehaviour.Requests)sysReq;
				reqs.Add(sysReqType.ToString());
			}
		}
		
		JSONClass info = new JSONClass();
		info.Add("requests", reqs);
		return new SErrorData(errType, info);
	}
	
	public static void AddRestartErrorInfo(EErrorType errType, IList<ServerRequest> requests) {
		AddRestartErrorInfo(GenerateRestartErrorInfo(errType, requests));
	}
	
	public static void AddRestartErrorInfo(EErrorType errType, JSONNode info) {
		AddRestartErrorInfo(new SErrorData(errType, info));
	}
	
	/// <summary>
	/// Only the last stored entry is compared, so a repeat of an older error is still added.
	/// </summary>
	public static void AddRestartErrorInfo(SErrorData errData) {
		if (sSendingInProgress)
			return;
		if (sAllErrorData.Count > 0) {
			if (sAllErrorData[sAllErrorData.Count-1].Equals(errData))
				return;
		}
		sAllErrorData.Add(errData);
		SaveErrorsToFile();
		TrySendRequest();
	}
	
	static bool initialized { get; set; }
	
	/// <summary>
	/// All stored errors go in one SendSeveral call, one request per error. The list stays in place
	/// until HandleRequestResult clears it.
	/// </summary>
	static void TrySendRequest() {
		if (!initialized || sSendingInProgress || sAllErrorData.Count == 0)
			return;
		sSendingInProgress = true;
		List<RequestFormat> formats = new List<RequestFormat>();
		for (int i = 0; i < sAllErrorData.Count; ++i) {
			RequestFormat f = new RequestFormat(RequestBehaviour.Requests.sysClientError, sAllErrorData[i].ToJsonStr());
			formats.Add(f);
		}
		SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(null, formats.ToArray());
	}
	
	static void HandleRequestResult(JSONNode json) {
		sSendingInProgress = false;
		sAllErrorData.Clear();
		try {
			if (File.Exists(saveFilePath))
				File.Delete(saveFilePath);
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}
	
	/// <summary>
	/// Empty IDs are ignored; otherwise the pending send is treated as finished so the stored
	/// errors are sent again.
	/// </summary>
	static void OnNewSessionID(string sid) {
		if (String.IsNullOrEmpty(sid))
			return;
		sSendingInProgress = false;
		TrySendRequest();
	}
	
	static string saveFilePath { get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); } }
	
	static void SaveErrorsToFile() {
		try {
			JSONArray json = new JSONArray();
			for (int i = 0; i < sAllErrorData.Count; ++i) {
				json.Add(sAllErrorData[i].ToJSON());
			}
			File.WriteAllText(saveFilePath, json.ToString());
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}
	
}
