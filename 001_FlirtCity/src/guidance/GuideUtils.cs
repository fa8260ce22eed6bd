/*
 * Defines the guide command model: a factory reads each JSON command's "type" and hands the
 * command the scenario's step callback. Commands report completion through that callback after
 * clearing themselves. Nested commands finish with a fixed flag and guard their cleanup, and the
 * concrete ones wait on a timer, a scene load or a scene unload.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using SimpleJSON;
using UnityEngine;
using System;

namespace guidance
{
	//factory for command create
	public abstract class CommandFactory<T> where T : GuideCommand
	{
		private Action<bool>	m_OnFinish;


		public T Create(JSONNode json)
		{
			string type = (string)json[GuideJSON.KEY_TYPE];
			T cmd = create(type, json, m_OnFinish);

			return cmd;
		}
		
		protected abstract T create(string type, JSONNode json, Action<bool> onFinish);
		
		protected CommandFactory(Action<bool> onFinish)
		{
			m_OnFinish = onFinish;
		}
	}
	
	public abstract class GuideCommand
	{
		private Action<bool>	m_OnFinish;
		
		/// <summary>
		/// init and parseJson run here, before any derived constructor body, so they cannot rely on
		/// fields set there, such as NestedCommand's finish flag.
		/// </summary>
		protected GuideCommand(JSONNode json, Action<bool> onFinish)
		{
			m_OnFinish = onFinish;
			init();
			parseJson(json);
		}
		
		public abstract GuideViewData GetViewData();
		
		public abstract void Start();
		
		public abstract bool PreStart();
		
		/// <summary>
		/// Clears without invoking the callback, unlike finish, which clears and then reports.
		/// </summary>
		public void Terminate()
		{
			clear();
		}
		
		protected void finish(bool callbackParam)
		{
			clear();
			m_OnFinish(callbackParam);
		}
		protected abstract void parseJson(JSONNode json);
		protected abstract void clear();
		protected abstract void init();
	}
	
	public abstract class NestedCommand : GuideCommand
	{
		private bool	m_FinishParam;
		private bool 	m_Cleared;


		
		public NestedCommand(JSONNode json, Action<bool> onFinish, bool finishParam)
		: base(json, onFinish)
		{
			m_FinishParam = finishParam;
		}
		
		/// <summary>
		/// Only the first call clears; later calls do nothing because clear sets the flag.
		/// </summary>
		public void Clear()
		{
			if (m_Cleared == false)
			{
				clear();
			}
		}

		public override GuideViewData GetViewData()
		{
			throw new NotImplementedException();
		}
		
		public override bool PreStart()
		{
			throw new NotImplementedException();
		}
		
		protected override void init()
		{
			
		}
		
		protected override void clear()
		{
			 m_Cleared = true;
		}

		protected void finishNested()
		{
			finish(m_FinishParam);
		}
	}
	
	public class DelayCommand : NestedCommand
	{
		private const float DEF_DELAY		= 0.4f;
		
		private float m_Value;
		
		public DelayCommand(JSONNode json, Action<bool> onFinish, bool finishParam)
		: base(json, onFinish, finishParam)
		{
		}
		
		public override void Start()
		{
			Singleton<Timer>.instance.AddDelayCall(finishNested, m_Value);
		}
		
		protected override void parseJson(JSONNode json)
		{
			// Falls back to 0.4 seconds when the JSON has no "delay" key.
			if (JsonUtils.HasKey(json, GuideJSON.KEY_DELAY) == true)
			{
				m_Value = json[GuideJSON.KEY_DELAY].AsFloat;
			}
			else
			{
				m_Value = DEF_DELAY;
			}
		}
		
		protected override void clear()
		{
			// A new delegate for the same method on this instance compares equal to the one
			// scheduled in Start.
			Singleton<Timer>.instance.Remove(finishNested);
			base.clear ();
		}
	}

	public class WaitForScene : NestedCommand
	{
		private string 						m_SceneName;




		public WaitForScene(GuideViewData vData, JSONNode json, Action<bool> onFinish, bool finishParam)
		: base(json, onFinish, finishParam)
		{
			// Flags the view data while the command is built, before Start runs.
			vData.levelLoading = true;
		}

		public override void Start()
		{
			// Finishes at once if the scene is already current and loaded; otherwise it re-checks
			// on each load event until cleared.
			if (checkLevel() == false)
			{
				Singleton<SceneTeleporter>.instance.OnSceneLoaded += onSceneLoaded;
			}
		}
		
		protected override void parseJson(JSONNode json)
		{
			m_SceneName = (string)json[GuideJSON.KEY_NAME];
		}
		
		protected override void clear()
		{
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= onSceneLoaded;
			base.clear ();
		}

		private void onSceneLoaded()
		{
			checkLevel();
		}

		private bool checkLevel()
		{
			if (Singleton<SceneTeleporter>.instance.loadingInProgress)
			{
				return false;
			}

			if (Singleton<SceneTeleporter>.instance.IsCurrentScene(m_SceneName) == false)
			{
				return false;
			}

			// The finish is queued through the dispatcher rather than called directly.
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(finishNested, true);

			return true;
		}
	}

	public class WaitForSceneUnload : NestedCommand
	{
		public WaitForSceneUnload(GuideViewData vData, JSONNode json, Action<bool> onFinish, bool finishParam)
		: base(json, onFinish, finishParam)
		{
			vData.levelLoading = true;
		}

		public override void Start()
		{
			// Finishes on the first unload event after Start.
			Singleton<SceneTeleporter>.instance.OnSceneUnloaded += finishNested;
		}
		
		protected override void parseJson(JSONNode json)
		{

		}
		
		protected override void clear()
		{
			Singleton<SceneTeleporter>.instance.OnSceneUnloaded -= finishNested;
			base.clear ();
		}
	}
}
