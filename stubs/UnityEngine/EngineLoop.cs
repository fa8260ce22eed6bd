// Stand-in for the engine's player loop: frames, Time, coroutines, Invoke, end-of-frame Destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The frame loop the start program and the tests drive.</summary>
	public static class EngineLoop
	{
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> s_Pollers = new List<Action>();
		static bool s_InFrame;

		/// <summary>When true, an exception thrown by a message method or coroutine is rethrown out of Step
		/// instead of being logged (the engine logs and goes on).</summary>
		public static bool RethrowExceptions;

		class InvokeEntry { public MonoBehaviour target; public string method; public float time; public float repeat; }

		internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }
		internal static void AddPoller(Action poll) { s_Pollers.Add(poll); }
		internal static void RemovePoller(Action poll) { s_Pollers.Remove(poll); }

		/// <summary>Runs one frame: pending network results, Start, FixedUpdate, Update, Invokes, coroutines, Start of the
		/// behaviours added meanwhile, LateUpdate, OnGUI, end-of-frame coroutines, then the destroys and scene loads asked for.</summary>
		public static void Step(float deltaTime = 1f / 30f)
		{
			if (s_InFrame) throw new InvalidOperationException("EngineLoop.Step called inside a frame");
			s_InFrame = true;
			try
			{
				WaitForNetwork(deltaTime);
				Time.Advance(deltaTime);
				foreach (Action p in s_Pollers.ToArray()) p();

				RunStarts();
				// FixedUpdate runs exactly once per Step, whatever fixedDeltaTime and deltaTime
				// are; Unity instead runs it zero or more times per frame, as many fixed steps of
				// fixedDeltaTime as fit into the elapsed time.
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnabledLive && !mb.m_Destroyed) Messages.Invoke(mb, "FixedUpdate", null);
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnabledLive && !mb.m_Destroyed) Messages.Invoke(mb, "Update", null);
				RunInvokes();
				ResumeCoroutines(false);
				RunStarts();
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnabledLive && !mb.m_Destroyed) Messages.Invoke(mb, "LateUpdate", null);
				// OnGUI is called once per Step here; Unity may call it several times in one
				// frame, once for each GUI event such as layout and repaint.
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnabledLive && !mb.m_Destroyed) Messages.Invoke(mb, "OnGUI", null);
				ResumeCoroutines(true);
				EndOfFrame();
			}
			finally { s_InFrame = false; }
		}

		/// <summary>Steps frames until done() is true or maxSeconds of engine time have passed; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!done())
			{
				if (Time.time >= end) return false;
				Step();
			}
			return true;
		}

		/// <summary>Destroys every object and clears timers, coroutines, invokes and scene state.</summary>
		public static void Reset()
		{
			foreach (Object o in Object.s_Live.ToArray())
			{
				GameObject go = o as GameObject;
				if (go != null && !go.m_Destroyed && go.transform.parent == null) go.DestroyNow();
			}
			foreach (Object o in Object.s_Live.ToArray()) if (!o.m_Destroyed) o.DestroyNow();
			Object.s_Live.Clear();
			s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Pollers.Clear();
			s_InFrame = false;
			NetRequest.AbortAll();
			Time.ResetClock();
			SceneManager.ResetScenes();
			Input.ResetInput();
			GUILayout.ResetInput();
			Resources.Clear();
			Application.ResetApp();
			AndroidJavaObject.calls.Clear();
			AndroidJavaObject.staticFields.Clear();
		}

		// While requests are on the wire, a frame lasts at least deltaTime of real time, so engine time
		// keeps pace with the network.
		static void WaitForNetwork(float deltaTime)
		{
			if (!NetRequest.AnyInFlight) return;
			NetRequest.WaitAny((int)(deltaTime * 1000));
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || !mb.m_EnabledLive || mb.m_Destroyed) continue;
				mb.m_Started = true;
				Messages.Invoke(mb, "Start", null);
			}
		}

		static void EndOfFrame()
		{
			float now = Time.time;
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
			{
				if (d.Value > now) continue;
				s_Destroys.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			Object.CompactLive();
			SceneManager.ProcessLoads();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		/// <summary>Calls OnApplicationPause(paused) on every live behaviour.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy) Messages.Invoke(mb, "OnApplicationPause", paused);
		}
		internal static void SendApplicationQuit()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed) Messages.Invoke(mb, "OnApplicationQuit", null);
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + Math.Max(0f, time), repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return s_Invokes.Exists(e => e.target == (object)mb && (method == null || e.method == method));
		}
		static void RunInvokes()
		{
			float now = Time.time;
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || e.time > now) continue;
				if (e.target.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (!e.target.m_GameObject.activeInHierarchy) continue;
				if (e.repeat > 0f) e.time += e.repeat; else s_Invokes.Remove(e);
				if (!Messages.Invoke(e.target, e.method, null)) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine(owner, routine, name);
			s_Coroutines.Add(c);
			c.MoveNext();   // runs at once up to its first yield, as the engine does
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Owner == (object)owner && c.m_Root == routine) c.Stop();
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Owner == (object)owner && (name == null || c.m_Name == name)) c.Stop();
		}
		internal static void Remove(Coroutine c) { s_Coroutines.Remove(c); }
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Finished && c.Ready(endOfFrame)) c.MoveNext();
		}
	}

	public static class Time
	{
		static float s_Time, s_DeltaTime, s_Real;
		static int s_Frame;
		internal static void Advance(float dt) { s_DeltaTime = dt; s_Time += dt * timeScale; s_Real += dt; s_Frame++; }
		internal static void ResetClock() { s_Time = 0; s_DeltaTime = 0; s_Real = 0; s_Frame = 0; timeScale = 1f; }

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime * timeScale; } }
		public static float unscaledDeltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// This is the sum of the deltaTime values passed to Step, not wall-clock time; Unity
		/// measures real time since startup, whatever the frame timing.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Real; } }
		public static int frameCount { get { return s_Frame; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	/// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_Name;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Finished;
		object m_Wait;
		float m_WaitUntil;
		int m_Frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
		{
			m_Owner = owner; m_Root = root; m_Name = name;
			m_Stack.Push(root);
		}

		internal void Stop() { m_Finished = true; EngineLoop.Remove(this); }

		internal bool Ready(bool endOfFrame)
		{
			if (m_Owner.m_Destroyed) { Stop(); return false; }
			object w = m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (m_Frame == Time.frameCount) return false;   // started or resumed in this frame already
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
			Coroutine co = w as Coroutine;
			if (co != null) return co.m_Finished;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			CustomYieldInstruction cy = w as CustomYieldInstruction;
			if (cy != null) return !cy.keepWaiting;
			return true;
		}

		internal void MoveNext()
		{
			m_Frame = Time.frameCount;
			while (!m_Finished)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Stop();
					if (EngineLoop.RethrowExceptions) throw;
					Debug.LogException(ex);
					return;
				}
				if (m_Finished) return;   // stopped from inside
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				m_Wait = y;
				if (y is WaitForSeconds) { m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds; return; }
				if (y is CustomYieldInstruction) { if (((CustomYieldInstruction)y).keepWaiting) return; m_Wait = null; return; }
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { m_Stack.Push(nested); continue; }
				return;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete() { m_Done = true; m_Progress = 1f; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_Name; internal int m_Index;
		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_Index; } }
	}

	/// <summary>Scenes have no content here: loading one ends the objects not kept by DontDestroyOnLoad
	/// (Single mode) at the end of the frame, then completes.</summary>
	public static class SceneManager
	{
		class Pending { public Scene scene; public LoadSceneMode mode; public AsyncOperation op; }
		static readonly List<Pending> s_Pending = new List<Pending>();
		static readonly List<string> s_Names = new List<string>();
		/// <summary>
		/// The active scene starts as a fixed "Start" scene with build index 0 and changes only
		/// through loads queued here; in Unity it is the scene actually loaded.
		/// </summary>
		static Scene s_Active = new Scene { m_Name = "Start", m_Index = 0 };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName) { Queue(Named(sceneName), LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Named(sceneName), mode); }
		public static void LoadScene(int sceneBuildIndex) { Queue(Indexed(sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Indexed(sceneBuildIndex), mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Named(sceneName), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Named(sceneName), mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(Indexed(sceneBuildIndex), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(Indexed(sceneBuildIndex), mode); }

		static Scene Named(string n)
		{
			// Any name is accepted, and an unseen name gets the next index, starting from 1, in
			// order of first use; Unity reports an error for a scene that is not in the build
			// settings. For example, loading "A" and then "B" gives them build indices 1 and 2.
			int i = s_Names.IndexOf(n);
			if (i < 0) { s_Names.Add(n); i = s_Names.Count - 1; }
			return new Scene { m_Name = n, m_Index = i + 1 };
		}
		static Scene Indexed(int i)
		{
			// An index with no name recorded yet still loads, as a scene named "Scene" followed by
			// the number; Unity reports an error for a build index that does not exist.
			string n = i >= 1 && i <= s_Names.Count ? s_Names[i - 1] : "Scene" + i;
			return new Scene { m_Name = n, m_Index = i };
		}
		static AsyncOperation Queue(Scene s, LoadSceneMode mode)
		{
			Pending p = new Pending { scene = s, mode = mode, op = new AsyncOperation() };
			// Progress is set to 0.9 at once and jumps to 1 in ProcessLoads at the end of the
			// frame; in Unity it rises step by step while the scene loads.
			p.op.m_Progress = 0.9f;
			s_Pending.Add(p);
			return p.op;
		}

		internal static void ProcessLoads()
		{
			foreach (Pending p in s_Pending.ToArray())
			{
				if (!p.op.allowSceneActivation) continue;
				s_Pending.Remove(p);
				if (p.mode == LoadSceneMode.Single)
				{
					foreach (Object o in Object.s_Live.ToArray())
					{
						GameObject go = o as GameObject;
						if (go != null && !go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) go.DestroyNow();
					}
					s_Active = p.scene;
				}
				if (sceneLoaded != null) sceneLoaded(p.scene, p.mode);
				p.op.Complete();
			}
		}

		internal static void ResetScenes()
		{
			s_Pending.Clear();
			s_Active = new Scene { m_Name = "Start", m_Index = 0 };
		}
	}
}
