using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using guidance;

namespace QuestHelp
{
	/// <summary>
	/// Runs the quest help scenarios: a shortcut names a list of help commands, run one after the
	/// other in a guide view until the last ends or one fails. The data is
	/// { "macros": { name: { "arguments": [...], "commands": [...] } }, "scenarios": { shortcut: [commands] },
	/// "params": { name: [ids] } }, from the resource text "QuestHelp" or given to Load.
	/// </summary>
	public class QHManager : ResourceSingletonBehaviour<QHManager>
	{
		private const string DATA_RESOURCE = "QuestHelp";

		/// <summary>
		/// Named item id lists (for example the pie buffs) that help commands choose by.
		/// </summary>
		public static IDictionary<string, int[]> sQuestParams = new Dictionary<string, int[]>();

		public QHView viewPrefab;

		public event Action<bool> OnScenarioFinished;

		private QHMacros _macros = new QHMacros(new JSONClass());
		private Dictionary<string, JSONArray> _scenarios = new Dictionary<string, JSONArray>();
		private QHActiveScenario _scenario;

		public bool inProgress
		{
			get { return _scenario != null; }
		}

		protected override void init()
		{
			TextAsset text = Resources.Load<TextAsset>(DATA_RESOURCE);
			if (text != null)
			{
				Load(JSON.Parse(text.text));
			}
		}

		public void Load(JSONNode data)
		{
			_macros = new QHMacros(data["macros"] as JSONClass ?? new JSONClass());

			_scenarios.Clear();
			JSONClass scenarios = data["scenarios"] as JSONClass;
			if (scenarios != null)
			{
				foreach (KeyValuePair<string, JSONNode> pair in scenarios)
				{
					_scenarios[pair.Key] = pair.Value.AsArray;
				}
			}

			sQuestParams.Clear();
			JSONClass questParams = data["params"] as JSONClass;
			if (questParams != null)
			{
				foreach (KeyValuePair<string, JSONNode> pair in questParams)
				{
					sQuestParams[pair.Key] = JsonUtils.ToIntArray(pair.Value);
				}
			}
		}

		public bool HasScenario(string shortcut)
		{
			return shortcut != null && _scenarios.ContainsKey(shortcut);
		}

		/// <summary>
		/// A running scenario is stopped first. A shortcut without a scenario goes straight to its
		/// scene when a quest asked for it; the game's own shortcuts (quest 0) then do nothing.
		/// </summary>
		public void RunShortcut(int questId, string shortcut)
		{
			Stop();

			if (!HasScenario(shortcut))
			{
				if (questId != 0 && !string.IsNullOrEmpty(shortcut))
				{
					Singleton<SceneTeleporter>.instance.GoByShortcut(shortcut);
				}
				return;
			}

			_scenario = new QHActiveScenario(_macros, questId, CreateView(), OnFinish);
			_scenario.StartScenario(_scenarios[shortcut]);
		}

		public void Stop()
		{
			if (_scenario != null)
			{
				_scenario.Terminate();
			}
		}

		private void OnFinish(bool termination)
		{
			_scenario = null;
			SaveCalls.Call(OnScenarioFinished, termination);
		}

		/// <summary>
		/// The view prefab when there is one, else a view put together here: panel, camera, event
		/// handler and a plain arrow.
		/// </summary>
		private QHView CreateView()
		{
			if (viewPrefab != null)
			{
				return GameObjectUtils.AddChild(gameObject, viewPrefab, true, false);
			}

			GameObject root = new GameObject("QHView");
			root.transform.parent = transform;
			root.SetActive(false);
			QHView view = root.AddComponent<QHView>();

			GameObject panel = new GameObject("Panel");
			panel.transform.parent = root.transform;
			view.Panel = panel.AddComponent<UIPanel>();

			GameObject cam = new GameObject("Camera");
			cam.transform.parent = root.transform;
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
			view.ViewCamera = cam.AddComponent<GuideCamera>();

			view.EventHandler = root.AddComponent<GuideEventHandler>();

			GameObject arrow = new GameObject("Arrow");
			arrow.transform.parent = root.transform;
			arrow.SetActive(false);
			view.ArrowPrefab = arrow.AddComponent<GuideArrow>();
			view.ArrowPrefab.alphaTweener = arrow.AddComponent<TweenAlpha>();

			root.SetActive(true);
			return view;
		}
	}
}
