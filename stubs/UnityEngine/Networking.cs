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
	/// <summary>One HTTP exchange on the thread pool; its result is handed to the game in a frame (EngineLoop polls it).
	/// A request whose host GAME_HOST_MAP maps carries the host the code named in the header X-Original-Host.</summary>
	internal sealed class NetRequest
	{
		/// <summary>
		/// Each request here gives up after 60 seconds with the error "Request timeout", while
		/// Unity's requests have no timeout unless one is set.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };
		static int s_InFlight;
		static readonly List<NetRequest> s_Active = new List<NetRequest>();
		static readonly SemaphoreSlim s_Finished = new SemaphoreSlim(0);

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		bool m_Finished;   // set by the worker once the results are written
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
			s_Active.Add(this);
			EngineLoop.AddPoller(Poll);
			string mapped = MapUrl(url);
			Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), mapped);
					Uri orig;
					if (mapped != url && Uri.TryCreate(url, UriKind.Absolute, out orig)) msg.Headers.TryAddWithoutValidation("X-Original-Host", orig.Host);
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
				finally { Volatile.Write(ref m_Finished, true); s_Finished.Release(); }
			});
		}

		void Poll()
		{
			if (m_Polled || !Volatile.Read(ref m_Finished)) return;
			m_Polled = true;
			Interlocked.Decrement(ref s_InFlight);
			s_Active.Remove(this);
			EngineLoop.RemovePoller(Poll);
			done = true;
			if (m_OnDone != null) m_OnDone(this);
		}

		internal static void AbortAll() { foreach (NetRequest r in s_Active.ToArray()) r.Abort(); }

		internal void Abort()
		{
			m_Cancel.Cancel();
			EngineLoop.RemovePoller(Poll);
			if (!m_Polled) { m_Polled = true; Interlocked.Decrement(ref s_InFlight); s_Active.Remove(this); }
			if (!done) { done = true; if (error == null) error = "Request aborted"; }
		}
	}

	/// <summary>Legacy HTTP request: GET, or POST when a body or form is given. Done (isDone) in a later frame.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly NetRequest m_Req = new NetRequest();
		bool m_Done;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Req.Start(postData != null ? "POST" : "GET", url, postData, headers, r => m_Done = true);
		}
		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Req.error : null; } }
		public byte[] bytes { get { return m_Done ? m_Req.body : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Req.body) : ""; } }
		/// <summary>
		/// This always gives a new blank 2x2 texture and ignores the downloaded bytes, unlike
		/// Unity, which decodes the image from the response.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public override bool keepWaiting { get { return !m_Done; } }
		public void Dispose() { if (!m_Done) m_Req.Abort(); }
		/// <summary>Escapes a text for a URL: UTF-8, a space as '+'.</summary>
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data;
		public string text { get { return m_Data != null ? Encoding.UTF8.GetString(m_Data) : null; } }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	/// <summary>HTTP request sent by Send(); done (isDone) in a later frame. isError means no HTTP answer came
	/// (no connection, aborted); an HTTP error status still has its body in downloadHandler.</summary>
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbPOST = "POST";

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		NetRequest m_Req;
		AsyncOperation m_Op;
		bool m_Done;

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}
		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool isDone { get { return m_Done; } }
		public bool isError { get { return m_Done && m_Req.status == 0; } }
		public string error { get { return isError ? m_Req.error : null; } }
		/// <summary>
		/// Progress jumps from 0 straight to 1 when the request completes, while Unity reports the
		/// fraction received as the body downloads.
		/// </summary>
		public float downloadProgress { get { return m_Done ? 1f : 0f; } }

		/// <summary>
		/// Any name and value is stored without checks, even after Send, whereas Unity throws if a
		/// header is set on a request that was already sent.
		/// </summary>
		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

		public AsyncOperation Send()
		{
			// A second Send returns the same operation, whereas Unity throws when an already sent
			// request is sent again.
			if (m_Op != null) return m_Op;
			m_Op = new AsyncOperation();
			m_Req = new NetRequest();
			m_Req.Start(method, url, uploadHandler != null ? uploadHandler.data : null, m_Headers, r =>
			{
				m_Done = true;
				if (downloadHandler != null) downloadHandler.m_Data = r.body;
				m_Op.Complete();
			});
			return m_Op;
		}

		public void Abort()
		{
			if (m_Req != null && !m_Done) { m_Req.Abort(); m_Done = true; m_Op.Complete(); }
		}
		/// <summary>
		/// Dispose does nothing in this stub, while Unity's Dispose releases the request and its
		/// handlers.
		/// </summary>
		public void Dispose() { }
	}
}
