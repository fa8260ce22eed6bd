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
		public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		/// <summary>This machine's desktop player: not Android, so the code takes its non-device branches.</summary>
		public static RuntimePlatform platform
		{
			get { return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get; set; } = "";
		public static string identifier { get { return bundleIdentifier; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Russian;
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
		internal static void ResetApp() { quitRequested = false; s_Opened.Clear(); }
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
		public static void DeleteAll() { Data.Clear(); Write(); }
		public static void Save() { if (s_Data != null) Write(); }
		public static void SetInt(string key, int value) { Data[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Data[key] = value; Write(); }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Data.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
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
		public static bool supportsVibration { get { return false; } }
	}

	/// <summary>Log to the console (Console.WriteLine) and to Application.logMessageReceived.</summary>
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(LogType type, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Error ? "[Error] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Assert] " : "";
			Console.WriteLine(prefix + s);
			Application.RaiseLog(s, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110,
		O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	/// <summary>No device input: tests queue presses with the Simulate* methods; they hold for the next frame only.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>(), s_KeysHeld = new HashSet<KeyCode>();
		static readonly HashSet<int> s_MouseDown = new HashSet<int>(), s_MouseUp = new HashSet<int>(), s_MouseHeld = new HashSet<int>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly List<Action> s_Next = new List<Action>();
		static int s_Frame = -1;

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static bool anyKey { get { Sync(); return s_KeysHeld.Count > 0 || s_MouseHeld.Count > 0; } }
		public static bool anyKeyDown { get { Sync(); return s_KeysDown.Count > 0 || s_MouseDown.Count > 0; } }
		public static int touchCount { get { Sync(); return s_Touches.Count; } }
		public static Touch[] touches { get { Sync(); return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { Sync(); return s_Touches[index]; }
		public static bool GetKey(KeyCode k) { Sync(); return s_KeysHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { Sync(); return s_KeysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { Sync(); return s_KeysUp.Contains(k); }
		public static bool GetMouseButton(int b) { Sync(); return s_MouseHeld.Contains(b); }
		public static bool GetMouseButtonDown(int b) { Sync(); return s_MouseDown.Contains(b); }
		public static bool GetMouseButtonUp(int b) { Sync(); return s_MouseUp.Contains(b); }
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetButtonDown(string buttonName) { return false; }

		/// <summary>A key press and release, seen in the next frame (GetKeyDown and GetKeyUp both true).</summary>
		public static void SimulateKeyPress(KeyCode k) { s_Next.Add(() => { s_KeysDown.Add(k); s_KeysUp.Add(k); }); }
		/// <summary>A mouse click at a screen point, seen in the next frame (down and up).</summary>
		public static void SimulateClick(int button, Vector3 position) { s_Next.Add(() => { mousePosition = position; s_MouseDown.Add(button); s_MouseUp.Add(button); }); }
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
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public struct Resolution { public int width { get; set; } public int height { get; set; } public int refreshRate { get; set; } }

	/// <summary>A fixed landscape screen, 1280x720 by default.</summary>
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 160f; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void SetActivityIndicatorStyle(int style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int GetQualityLevel() { return 0; }
		public static void SetQualityLevel(int index) { }
	}

	// ---- immediate-mode GUI: nothing is drawn, buttons are never pressed ----
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
	}
	public class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
	}
	public sealed class GUILayoutOption { internal readonly string m_Kind; internal readonly float m_Value; internal GUILayoutOption(string kind, float value) { m_Kind = kind; m_Value = value; } }
	public class GUIContent { public string text { get; set; } public GUIContent() { } public GUIContent(string text) { this.text = text; } }
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static string TextField(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
	}
	public static class GUILayout
	{
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption("minHeight", h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("minWidth", w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption("height", h); }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption("width", w); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption("expandWidth", e ? 1 : 0); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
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
		/// <summary>Values the static fields answer (class name + "." + field); unset fields answer default(T).</summary>
		public static readonly Dictionary<string, object> staticFields = new Dictionary<string, object>();

		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) { m_Class = className; Record("<init>", false, false, args); }
		internal string className { get { return m_Class; } }

		protected void Record(string method, bool isStatic, bool isGet, object[] args)
		{
			calls.Add(new AndroidJavaCall { className = m_Class, method = method, isStatic = isStatic, isGet = isGet, args = args ?? new object[0] });
		}
		static T Answer<T>(string key) { object v; return staticFields.TryGetValue(key, out v) && v is T ? (T)v : default(T); }

		public void Call(string methodName, params object[] args) { Record(methodName, false, false, args); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, false, false, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, true, false, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, true, false, args); return Answer<T>(m_Class + "." + methodName + "()"); }
		public T GetStatic<T>(string fieldName) { Record(fieldName, true, true, null); return Answer<T>(m_Class + "." + fieldName); }
		public void SetStatic<T>(string fieldName, T val) { Record(fieldName, true, false, new object[] { val }); staticFields[m_Class + "." + fieldName] = val; }
		public T Get<T>(string fieldName) { Record(fieldName, false, true, null); return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message) { }
	}

	/// <summary>Failed assertions are logged (as the engine does by default) and, with raiseExceptions, thrown.</summary>
	public static class Assert
	{
		public static bool raiseExceptions = false;
		static void Fail(string msg, string user)
		{
			AssertionException ex = new AssertionException(msg, user);
			if (raiseExceptions) throw ex;
			Debug.LogException(ex);
		}
		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition) { IsFalse(condition, null); }
		public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
		public static void IsNull(object value) { IsNull(value, null); }
		public static void IsNull(object value, string message) { if (!IsNullLike(value)) Fail("Value was not Null", message); }
		public static void IsNotNull(object value) { IsNotNull(value, null); }
		public static void IsNotNull(object value, string message) { if (IsNullLike(value)) Fail("Value was Null", message); }
		public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
		public static void AreEqual<T>(T expected, T actual, string message) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
		public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
		public static void AreNotEqual<T>(T expected, T actual, string message) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
		static bool IsNullLike(object v) { Object o = v as Object; return (object)o != null ? o == null : v == null; }
	}
}
