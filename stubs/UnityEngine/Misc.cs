// Stand-in for the engine's application, device, input, logging, preferences, immediate-mode GUI and Android bridge APIs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		static readonly List<string> s_Opened = new List<string>();
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>Every Debug.Log* message.</summary>
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string msg, string trace, LogType type) { LogCallback cb = logMessageReceived; if (cb != null) cb(msg, trace, type); }

		/// <summary>Env GAME_DATA_PATH if set, else a folder under the temp folder; made if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "GameData");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>This machine's desktop player: not Android, so the code takes its non-device branches.</summary>
		public static RuntimePlatform platform
		{
			get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static bool isPlaying { get { return true; } }
		/// <summary>The language of this machine's UI culture (Unknown when the culture names none of the mapped ones).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ru": return SystemLanguage.Russian;
					case "en": return SystemLanguage.English;
					case "uk": return SystemLanguage.Ukrainian;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>Reachable by default; tests may set NotReachable.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The URLs OpenURL was called with, in order.</summary>
		public static List<string> openedUrls { get { return s_Opened; } }
		public static void OpenURL(string url) { s_Opened.Add(url); Debug.Log("[Application] OpenURL " + url); }

		/// <summary>Set by Quit (OnApplicationQuit was sent); the start program stops its loop on it.</summary>
		public static bool quitRequested { get; private set; }
		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			EngineLoop.SendApplicationQuit();
			PlayerPrefs.Save();
		}
		internal static void ResetApp() { quitRequested = false; s_Opened.Clear(); internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	/// <summary>Key/value preferences kept as JSON in persistentDataPath/playerprefs.json (written at each change).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Data;
		static string s_File;

		static Dictionary<string, object> Data
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (s_Data != null && s_File == file) return s_Data;
				s_File = file;
				s_Data = new Dictionary<string, object>();
				if (File.Exists(file))
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								if (p.Value.ValueKind == JsonValueKind.String) s_Data[p.Name] = p.Value.GetString();
								else if (p.Value.ValueKind == JsonValueKind.Object)
								{
									JsonElement v = p.Value.GetProperty("v");
									s_Data[p.Name] = p.Value.GetProperty("t").GetString() == "i" ? (object)v.GetInt32() : (object)v.GetSingle();
								}
							}
					}
					catch (Exception ex) { Debug.LogWarning("[PlayerPrefs] unreadable " + file + ": " + ex.Message); }
				}
				return s_Data;
			}
		}

		static void Write()
		{
			Dictionary<string, object> outData = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				if (kv.Value is string) outData[kv.Key] = kv.Value;
				else outData[kv.Key] = new Dictionary<string, object> { { "t", kv.Value is int ? "i" : "f" }, { "v", kv.Value } };
			}
			File.WriteAllText(s_File, JsonSerializer.Serialize(outData));
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
		public static void Save() { if (s_Data != null) Write(); }
		public static void SetInt(string key, int value) { Data[key] = value; Write(); }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }
		public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public static class SystemInfo
	{
		/// <summary>Stable per machine and user: an MD5 of the machine name and user name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (MD5 md5 = MD5.Create())
				{
					byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					StringBuilder sb = new StringBuilder();
					foreach (byte b in h) sb.Append(b.ToString("x2"));
					return sb.ToString();
				}
			}
		}
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsDeviceID { get { return 0; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
	}

	/// <summary>Log to the console (Console.WriteLine) and to Application.logMessageReceived.</summary>
	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Error ? "[Error] " : type == LogType.Warning ? "[Warning] " : "";
			Console.WriteLine(prefix + s);
			Application.RaiseLog(s, "", type);
		}
		// as the engine reports it: "Type: message" and the stack trace apart
		static void WriteException(Exception ex)
		{
			Console.WriteLine("[Exception] " + ex);
			Application.RaiseLog(ex.GetType().Name + ": " + ex.Message, ex.StackTrace ?? "", LogType.Exception);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { WriteException(exception); }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

	/// <summary>No device input: tests queue presses with the Simulate* methods; they hold for the next frame only.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
		static readonly HashSet<int> s_MouseDown = new HashSet<int>(), s_MouseUp = new HashSet<int>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly List<Action> s_Next = new List<Action>();
		static int s_Frame = -1;

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { Sync(); return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { Sync(); return s_Touches[index]; }
		public static bool GetKeyUp(KeyCode k) { Sync(); return s_KeysUp.Contains(k); }
		public static bool GetMouseButtonDown(int b) { Sync(); return s_MouseDown.Contains(b); }
		public static bool GetMouseButtonUp(int b) { Sync(); return s_MouseUp.Contains(b); }
		/// <summary>A touch seen in the next frame.</summary>
		public static void SimulateTouch(Touch t) { s_Next.Add(() => s_Touches.Add(t)); }

		// The queued input becomes current at the first read in a new frame and is gone in the frame after.
		static void Sync()
		{
			if (s_Frame == Time.frameCount) return;
			s_Frame = Time.frameCount;
			s_KeysDown.Clear(); s_KeysUp.Clear(); s_MouseDown.Clear(); s_MouseUp.Clear(); s_Touches.Clear();
			foreach (Action a in s_Next) a();
			s_Next.Clear();
		}
		internal static void ResetInput() { s_Next.Clear(); s_Frame = -1; s_KeysDown.Clear(); s_KeysUp.Clear(); s_MouseDown.Clear(); s_MouseUp.Clear(); s_Touches.Clear(); mousePosition = Vector3.zero; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	/// <summary>A fixed landscape screen, 1280x720 by default.</summary>
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	// ---- immediate-mode GUI: nothing is drawn; buttons and fields answer only what a test simulates ----
	public class GUIStyle { }
	public class GUISkin : Object { public GUIStyle box { get; } = new GUIStyle(); }
	public sealed class GUILayoutOption { }
	public static class GUI { public static GUISkin skin { get; } = new GUISkin(); }
	public static class GUILayout
	{
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		static readonly List<string> s_Clicks = new List<string>();
		/// <summary>A click on the button with this label, seen at its next Button call.</summary>
		public static void SimulateButtonClick(string text) { s_Clicks.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return s_Clicks.Remove(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		static readonly Queue<string> s_Typed = new Queue<string>();
		/// <summary>Text typed by a test: the next TextField calls answer these, one each, in order.</summary>
		public static void SimulateTyping(params string[] texts) { foreach (string t in texts) s_Typed.Enqueue(t); }
		public static string TextField(string text, params GUILayoutOption[] options) { return s_Typed.Count > 0 ? s_Typed.Dequeue() : text; }
		internal static void ResetInput() { s_Clicks.Clear(); s_Typed.Clear(); }
	}

	// ---- Android bridge: no Java here; every call is recorded so tests can read them back ----
	public sealed class AndroidJavaCall
	{
		public string className;
		public string method;
		public bool isStatic;
		public bool isGet;
		public object[] args;
		public override string ToString() { return className + (isStatic ? "." : "#") + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")"; }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call made on Java classes and objects, in order.</summary>
		public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
		/// <summary>Values the static fields answer (key: class name + "." + field) and static methods return (key: class name
		/// + "." + method + "()"), set by tests; anything unset answers default(T).</summary>
		public static readonly Dictionary<string, object> staticFields = new Dictionary<string, object>();

		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) { m_Class = className; Record("<init>", false, false, args); }

		protected void Record(string method, bool isStatic, bool isGet, object[] args)
		{
			calls.Add(new AndroidJavaCall { className = m_Class, method = method, isStatic = isStatic, isGet = isGet, args = args ?? new object[0] });
		}
		static T Answer<T>(string key) { object v; return staticFields.TryGetValue(key, out v) && v is T ? (T)v : default(T); }

		public void CallStatic(string methodName, params object[] args) { Record(methodName, true, false, args); }
		public T GetStatic<T>(string fieldName) { Record(fieldName, true, true, null); return Answer<T>(m_Class + "." + fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>The game names this namespace without calling into it; a failed assertion is logged, as the engine does by default.</summary>
	public static class Assert
	{
		public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed. Value was False\n" + message); }
	}
}
