// Stand-in for the engine's HTTP classes (WWW, WWWForm, UnityWebRequest and its handlers): real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	/// <summary>One HTTP exchange on the thread pool; its result is handed to the game in a frame (EngineLoop polls it).</summary>
	internal sealed class NetRequest
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };
		static int s_InFlight;
		static readonly SemaphoreSlim s_Finished = new SemaphoreSlim(0);

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		Task m_Task;
		bool m_Polled;
		Action<NetRequest> m_OnDone;

		public bool done;
		public long status;
		public string error;
		public byte[] body = new byte[0];
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		internal static bool AnyInFlight { get { return Volatile.Read(ref s_InFlight) > 0; } }
		internal static void WaitAny(int ms) { if (s_Finished.Wait(Math.Max(1, ms))) { while (s_Finished.Wait(0)) { } } }

		/// <summary>Maps the URL's host through GAME_HOST_MAP ("host=127.0.0.1:port;*=127.0.0.1:port"); a mapped URL uses http.</summary>
		internal static string MapUrl(string url)
		{
			string map = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
			Uri u;
			if (string.IsNullOrEmpty(map) || !Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
			string target = null, star = null;
			foreach (string entry in map.Split(';'))
			{
				int eq = entry.IndexOf('=');
				if (eq <= 0) continue;
				string host = entry.Substring(0, eq).Trim(), to = entry.Substring(eq + 1).Trim();
				if (string.Equals(host, u.Host, StringComparison.OrdinalIgnoreCase)) target = to;
				else if (host == "*") star = to;
			}
			if (target == null) target = star;
			if (target == null) return url;
			return "http://" + target + u.PathAndQuery;
		}

		internal void Start(string method, string url, byte[] data, Dictionary<string, string> headers, Action<NetRequest> onDone)
		{
			m_OnDone = onDone;
			Interlocked.Increment(ref s_InFlight);
			EngineLoop.AddPoller(Poll);
			string mapped = MapUrl(url);
			m_Task = Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), mapped);
					string contentType = null;
					if (data != null)
					{
						msg.Content = new ByteArrayContent(data);
						contentType = "application/x-www-form-urlencoded";
					}
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
							if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
								msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (msg.Content != null && contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					using (HttpResponseMessage resp = await s_Client.SendAsync(msg, m_Cancel.Token).ConfigureAwait(false))
					{
						status = (long)resp.StatusCode;
						body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (status >= 400) error = status + " " + resp.ReasonPhrase;
					}
				}
				catch (OperationCanceledException) { error = m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"; }
				catch (Exception ex) { error = "Cannot connect to destination host: " + (ex.InnerException != null ? ex.InnerException.Message : ex.Message); }
				finally { Interlocked.Decrement(ref s_InFlight); s_Finished.Release(); }
			});
		}

		void Poll()
		{
			if (m_Polled || !m_Task.IsCompleted) return;
			m_Polled = true;
			EngineLoop.RemovePoller(Poll);
			done = true;
			if (m_OnDone != null) m_OnDone(this);
		}

		internal void Abort()
		{
			m_Cancel.Cancel();
			EngineLoop.RemovePoller(Poll);
			if (!done) { done = true; if (error == null) error = "Request aborted"; }
		}
	}

	/// <summary>Legacy HTTP request: GET, or POST when a body or form is given. Done (isDone) in a later frame.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly NetRequest m_Req = new NetRequest();
		readonly string m_Url;
		bool m_Done;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			m_Req.Start(postData != null ? "POST" : "GET", url, postData, headers, r => m_Done = true);
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Req.error : null; } }
		public byte[] bytes { get { return m_Done ? m_Req.body : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Req.body) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Req.responseHeaders : new Dictionary<string, string>(); } }
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AudioClip GetAudioClip() { return new AudioClip(); }
		public override bool keepWaiting { get { return !m_Done; } }
		public void Dispose() { if (!m_Done) m_Req.Abort(); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
	}

	/// <summary>Form fields sent url-encoded.</summary>
	public class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string text { get { return m_Data != null ? Encoding.UTF8.GetString(m_Data) : null; } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	/// <summary>HTTP request sent by Send(); done (isDone) in a later frame.</summary>
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbDELETE = "DELETE";
		public const string kHttpVerbHEAD = "HEAD";

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		NetRequest m_Req;
		UnityWebRequestAsyncOperation m_Op;
		bool m_Done;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
			r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			return r;
		}

		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public int timeout { get; set; }
		public bool isDone { get { return m_Done; } }
		public bool isError { get { return m_Done && m_Req != null && m_Req.status == 0 && m_Req.error != null; } }
		public bool isNetworkError { get { return isError; } }
		public bool isHttpError { get { return m_Done && responseCode >= 400; } }
		public string error { get { return isError ? m_Req.error : null; } }
		public long responseCode { get { return m_Req != null ? m_Req.status : -1; } }
		public float downloadProgress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Req != null && m_Done ? 1f : 0f; } }
		public ulong downloadedBytes { get { return m_Done && m_Req != null ? (ulong)m_Req.body.Length : 0; } }

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
		public string GetResponseHeader(string name)
		{
			string v;
			return m_Req != null && m_Req.responseHeaders.TryGetValue(name.ToUpperInvariant(), out v) ? v : null;
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Op != null) return m_Op;
			m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
			m_Req = new NetRequest();
			if (uploadHandler != null && uploadHandler.contentType != null && !m_Headers.ContainsKey("Content-Type"))
				m_Headers["Content-Type"] = uploadHandler.contentType;
			m_Req.Start(method, url, uploadHandler != null ? uploadHandler.data : null, m_Headers, r =>
			{
				m_Done = true;
				if (downloadHandler != null) { downloadHandler.m_Data = r.body; downloadHandler.isDone = true; }
				m_Op.Complete();
			});
			return m_Op;
		}

		public void Abort()
		{
			if (m_Req != null && !m_Done) { m_Req.Abort(); m_Done = true; if (m_Op != null) m_Op.Complete(); }
		}
		public void Dispose()
		{
			if (downloadHandler != null) downloadHandler.Dispose();
			if (uploadHandler != null) uploadHandler.Dispose();
		}
	}
}
