/*
 * Keeps the game server base address and builds request URLs from it. The address starts as the
 * release constant. It is replaced only if InitServerURL has run and the loaded config holds a
 * non-empty "urlApi" value. GetGameURL always uses the address current at call time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

namespace Communication {
	public class RequestURL {
		public const string DEBUG_SERVER_URL = "http://dev-server.example";
		private const string RELEASE_SERVER_URL = "http://game-server.example";

		private const string KEY_URL_API = "urlApi";

		private const string POST_URL_PART = "/handler.php?ClientVersion=2.6.26&SocialNetwork=vk";

		private static string sServerURL = RELEASE_SERVER_URL;

		private static ServerURLInitializer sURLInitializer;

		public static event Action OnInitComplete;

		public RequestURL() {
		}

		public static void InitServerURL() {
			sURLInitializer = new ServerURLInitializer();
			sURLInitializer.OnComplete += OnURLInitComplete;
			sURLInitializer.Run();
		}

		/// <summary>
		/// False until InitServerURL has created the initializer; after that it mirrors the
		/// initializer's completion flag.
		/// </summary>
		public static bool serverURLInitialized {
			get {
			  if (sURLInitializer == null)
				  return false;
				return sURLInitializer.isCompleted;
			}
		}

		private static void OnURLInitComplete () {
			// A missing or empty value leaves the current address in place.
			var urlApi = JsonUtils.GetValue(ServerURLInitializer.configData, KEY_URL_API, (string)null);
			if (!string.IsNullOrEmpty(urlApi)) {
				sServerURL = urlApi;
			}
			
			sURLInitializer.OnComplete -= OnURLInitComplete;
			SaveCalls.Call(OnInitComplete);
		}

		public static string serverURL {
		  get { return sServerURL; }
		}

		/// <summary>
		/// Appends each command's enum name, comma-separated, after the fixed path and query. For
		/// commands A and B the tail is "&amp;cmds=A,B"; an empty list leaves "&amp;cmds=" with
		/// nothing after it.
		/// </summary>
		public static string GetGameURL(List<RequestBehaviour.Requests> allCommands) {
			StringBuilder sb = new StringBuilder();
			sb.Append(serverURL);
			sb.Append(POST_URL_PART);
			sb.Append("&cmds=");
			for (int i = 0; i < allCommands.Count; ++i) {
				if (i > 0)
					sb.Append(',');
				sb.Append(allCommands[i]);
			}
			return sb.ToString();
		}
	}
}
