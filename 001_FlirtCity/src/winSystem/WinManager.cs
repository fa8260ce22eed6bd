using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace winSystem
{
	/// <summary>
	/// Opens, queues and closes the game's windows. Every info goes into a queue ordered by
	/// BaseWindowInfo.CompareTo (urgent types first, then type, then arrival). A common window opens
	/// only when no window is open; an urgent one opens at once over windows less urgent than it.
	/// One window object stands for each type: a new info of the same context replaces the queued
	/// one, or is shown again by the open window.
	/// The window object of a type is the registered BaseWindowToRegister of that type, else the prefab
	/// Resources/Windows/&lt;type&gt;, else a blank object carrying the window class of that type.
	/// </summary>
	public class WinManager : Singleton<WinManager>, FlirtCity.Navigation.IDialogWindowCloser
	{
		public const string WINDOWS_RESOURCE_PATH = "Windows/";

		private readonly Dictionary<BaseWindow.EType, BaseWindowToRegister> mRegistered = new Dictionary<BaseWindow.EType, BaseWindowToRegister>();
		private readonly Dictionary<BaseWindow.EType, BaseWindow> mCreated = new Dictionary<BaseWindow.EType, BaseWindow>();
		private readonly List<BaseWindow> mOpened = new List<BaseWindow>();
		private readonly List<BaseWindow> mClosing = new List<BaseWindow>();
		private readonly List<BaseWindowInfo> mQueue = new List<BaseWindowInfo>();
		private readonly Dictionary<BaseWindow.EType, int> mBlocked = new Dictionary<BaseWindow.EType, int>();
		private static Dictionary<BaseWindow.EType, Type> sWindowClasses;
		private GameObject mContainer;
		private bool mSceneEventsBound;
		private bool mShowingNext;

		public event Action<BaseWindow.EType> OnWindowOpened;
		public event Action<BaseWindow.EType> OnWindowClosed;
		/// <summary>A window became visible (the background darkens under it).</summary>
		public event Action<BaseWindow> OnContainerShown;
		/// <summary>A window started closing.</summary>
		public event Action<BaseWindow> OnContainerHidden;

		public bool isAnyWindowOpened { get { return mOpened.Count > 0; } }

		public int OpenedWindowsCount { get { return mOpened.Count; } }

		/// <summary>Infos waiting to be shown, in show order.</summary>
		public int QueuedWindowsCount { get { return mQueue.Count; } }

		#region registration

		public void RegisterWindow(BaseWindowToRegister window)
		{
			if (window == null) return;
			BaseWindow.EType type = window.windowType;
			if (type == BaseWindow.EType.None) return;
			mRegistered[type] = window;
		}

		public void UnregisterWindow(BaseWindowToRegister window)
		{
			if (window == null) return;
			BaseWindowToRegister current;
			if (mRegistered.TryGetValue(window.windowType, out current) && current == window)
			{
				mRegistered.Remove(window.windowType);
			}
		}

		/// <summary>
		/// Registers every BaseWindowToRegister under the root, inactive ones included.
		/// </summary>
		public void RegisterWindowsIn(GameObject root)
		{
			if (root == null) return;
			foreach (BaseWindowToRegister w in root.GetComponentsInChildren<BaseWindowToRegister>(true))
			{
				RegisterWindow(w);
			}
		}

		#endregion

		#region showing

		public void ShowWindow(BaseWindowInfo info)
		{
			if (info == null) return;
			BindSceneEvents();

			// The same context again replaces the one still waiting.
			mQueue.RemoveAll(q => q.Equals(info));

			BaseWindow opened = FindOpened(info.windowType);
			if (opened != null && opened.GetInfo() != null && opened.GetInfo().Equals(info))
			{
				ShowIn(opened, info);
				return;
			}

			info.OnAddedToTheQueue();
			mQueue.Add(info);
			mQueue.Sort();
			ShowNext();
		}

		public void BlockWindowShowing(BaseWindow.EType type)
		{
			int count;
			mBlocked.TryGetValue(type, out count);
			mBlocked[type] = count + 1;
		}

		public void UnblockWindowShowing(BaseWindow.EType type)
		{
			int count;
			if (!mBlocked.TryGetValue(type, out count)) return;
			if (count <= 1) mBlocked.Remove(type);
			else mBlocked[type] = count - 1;
			ShowNext();
		}

		public bool IsWindowBlocked(BaseWindow.EType type)
		{
			return mBlocked.ContainsKey(type);
		}

		private void ShowNext()
		{
			if (mShowingNext) return;
			mShowingNext = true;
			Cleanup();
			try
			{
				bool shown = true;
				while (shown)
				{
					shown = false;
					for (int i = 0; i < mQueue.Count; i++)
					{
						BaseWindowInfo info = mQueue[i];
						if (!CanOpen(info)) continue;
						mQueue.RemoveAt(i);
						Open(info);
						shown = true;
						break;
					}
				}
			}
			finally
			{
				mShowingNext = false;
			}
		}

		private bool CanOpen(BaseWindowInfo info)
		{
			if (IsWindowBlocked(info.windowType)) return false;
			if (FindOpened(info.windowType) != null || FindClosing(info.windowType) != null) return false;
			if (mOpened.Count == 0) return mClosing.Count == 0 || info.isUrgent;
			if (!info.isUrgent) return false;
			for (int i = 0; i < mOpened.Count; i++)
			{
				if (mOpened[i].priority <= info.priority) return false;
			}
			return true;
		}

		private void Open(BaseWindowInfo info)
		{
			BaseWindow window = GetWindow(info.windowType);
			if (window == null)
			{
				Debug.LogError("[WinManager] no window for " + info.windowType);
				return;
			}
			window.OnWinStartClosing -= OnWinStartClosing;
			window.OnWinStartClosing += OnWinStartClosing;
			window.OnWinClose -= OnWinClose;
			window.OnWinClose += OnWinClose;

			mOpened.Add(window);
			if (!ShowIn(window, info))
			{
				mOpened.Remove(window);
				return;
			}
			mOpened.Sort();
			SaveCalls.Call(OnWindowOpened, info.windowType);
			SaveCalls.Call(OnContainerShown, window);
		}

		private bool ShowIn(BaseWindow window, BaseWindowInfo info)
		{
			try
			{
				window.Show(info);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				window.Terminate();
				return false;
			}
		}

		#endregion

		#region closing

		private void OnWinStartClosing(BaseWindow window)
		{
			if (!mOpened.Remove(window)) return;
			mClosing.Add(window);
			SaveCalls.Call(OnContainerHidden, window);
		}

		private void OnWinClose(BaseWindow window)
		{
			bool wasOpen = mClosing.Remove(window) | mOpened.Remove(window);
			if (wasOpen)
			{
				SaveCalls.Call(OnWindowClosed, window.windowType);
			}
			// After the close callback has returned: a window shown inside it would have its show
			// callback dropped by the animation that is still finishing.
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(ShowNext, true);
		}

		/// <summary>
		/// Closes the open window of the type (with its animation) and drops its waiting infos.
		/// </summary>
		public void CloseWindow(BaseWindow.EType type)
		{
			mQueue.RemoveAll(q => q.windowType == type);
			BaseWindow window = FindOpened(type);
			if (window != null) window.Close();
		}

		/// <summary>
		/// Closes the window on top, when it allows the back button. True when one was closed.
		/// </summary>
		public bool CloseActiveWindow()
		{
			BaseWindow window = GetActiveWindow();
			if (window == null || !window.CanBeClosedWithBackButton()) return false;
			window.TryClose();
			return true;
		}

		/// <summary>
		/// Ends a window at once, without its animation.
		/// </summary>
		private void Terminate(BaseWindow window)
		{
			bool wasOpen = mOpened.Remove(window) | mClosing.Remove(window);
			if (window != null) window.Terminate();
			if (wasOpen)
			{
				if (window != null) SaveCalls.Call(OnContainerHidden, window);
				SaveCalls.Call(OnWindowClosed, window.windowType);
			}
		}

		/// <summary>
		/// The game restarts: every window ends at once and nothing waits any more.
		/// </summary>
		public void Restart()
		{
			mQueue.Clear();
			mBlocked.Clear();
			foreach (BaseWindow window in mOpened.ToArray()) Terminate(window);
			foreach (BaseWindow window in mClosing.ToArray()) Terminate(window);
		}

		private void BindSceneEvents()
		{
			if (mSceneEventsBound) return;
			mSceneEventsBound = true;
			Singleton<SceneTeleporter>.instance.OnSceneStartUnload += OnSceneStartUnload;
		}

		private void OnSceneStartUnload()
		{
			foreach (BaseWindow window in mOpened.ToArray())
			{
				if (window == null || window.NeedToCloseOnSceneUnload()) Terminate(window);
			}
			foreach (BaseWindow window in mClosing.ToArray()) Terminate(window);
		}

		#endregion

		#region queries

		public bool IsWindowOpened(BaseWindow.EType type)
		{
			return FindOpened(type) != null;
		}

		/// <summary>
		/// The window on top: the most urgent open one.
		/// </summary>
		public BaseWindow GetActiveWindow()
		{
			Cleanup();
			return mOpened.Count > 0 ? mOpened[0] : null;
		}

		public void UpdateWindow(BaseWindow.EType type)
		{
			BaseWindow window = FindOpened(type);
			if (window != null) window.UpdateWindow();
		}

		/// <summary>
		/// The window object of the type, made when first asked for, whether it is open or not.
		/// </summary>
		public BaseWindow GetWindow(BaseWindow.EType type)
		{
			BaseWindow window = GetRegisteredOrCreated(type);
			if (window != null) return window;

			BaseWindow prefab = Resources.Load<BaseWindow>(WINDOWS_RESOURCE_PATH + type);
			if (prefab != null)
			{
				window = Object.Instantiate(prefab);
			}
			else
			{
				Type cls = GetWindowClass(type);
				if (cls == null) return null;
				GameObject go = new GameObject(type.ToString());
				go.SetActive(false);
				window = (BaseWindow)go.AddComponent(cls);
			}
			window.name = type.ToString();
			window.transform.parent = GetContainer().transform;
			mCreated[type] = window;
			return window;
		}

		private BaseWindow GetRegisteredOrCreated(BaseWindow.EType type)
		{
			BaseWindowToRegister registered;
			if (mRegistered.TryGetValue(type, out registered))
			{
				if (registered == null) mRegistered.Remove(type);
				else
				{
					BaseWindow w = registered.GetWindowInstance();
					if (w != null) return w;
				}
			}
			BaseWindow created;
			if (mCreated.TryGetValue(type, out created))
			{
				if (created != null) return created;
				mCreated.Remove(type);
			}
			return null;
		}

		private BaseWindow FindOpened(BaseWindow.EType type)
		{
			Cleanup();
			for (int i = 0; i < mOpened.Count; i++)
			{
				if (mOpened[i].windowType == type) return mOpened[i];
			}
			return null;
		}

		private BaseWindow FindClosing(BaseWindow.EType type)
		{
			for (int i = 0; i < mClosing.Count; i++)
			{
				if (mClosing[i] != null && mClosing[i].windowType == type) return mClosing[i];
			}
			return null;
		}

		/// <summary>
		/// Windows destroyed with their scene are no longer open.
		/// </summary>
		private void Cleanup()
		{
			for (int i = mOpened.Count - 1; i >= 0; i--)
			{
				if (mOpened[i] == null)
				{
					BaseWindow.EType type = mOpened[i].windowType;
					mOpened.RemoveAt(i);
					SaveCalls.Call(OnWindowClosed, type);
				}
			}
			mClosing.RemoveAll(w => w == null);
		}

		private GameObject GetContainer()
		{
			if (mContainer == null)
			{
				mContainer = new GameObject("Windows");
				Object.DontDestroyOnLoad(mContainer);
			}
			return mContainer;
		}

		/// <summary>
		/// The window class that shows each type, read from the classes of the game.
		/// </summary>
		private static Type GetWindowClass(BaseWindow.EType type)
		{
			if (sWindowClasses == null)
			{
				sWindowClasses = new Dictionary<BaseWindow.EType, Type>();
				foreach (Type t in typeof(BaseWindow).Assembly.GetTypes())
				{
					if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(BaseWindow).IsAssignableFrom(t)) continue;
					try
					{
						BaseWindow probe = (BaseWindow)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
						BaseWindow.EType probeType = probe.windowType;
						if (probeType != BaseWindow.EType.None && !sWindowClasses.ContainsKey(probeType))
						{
							sWindowClasses[probeType] = t;
						}
					}
					catch (Exception)
					{
						// A class whose type needs its fields set cannot be probed.
					}
				}
			}
			Type cls;
			sWindowClasses.TryGetValue(type, out cls);
			return cls;
		}

		#endregion
	}
}
