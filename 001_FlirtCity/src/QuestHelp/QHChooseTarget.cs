using System;
using SimpleJSON;
using UnityEngine;
using guidance;

namespace QuestHelp
{
	/// <summary>
	/// Points at the show target of the difficulty named in "target" (easy, hard, special: the
	/// first, second and third target) and succeeds when the player taps it.
	/// </summary>
	public class QHChooseTarget : QHTimeCommand
	{
		private static QHView sView;

		private int _targetIndex;
		private GameObject _target;
		private GuideArrow.Data _arrowData;

		public QHChooseTarget(JSONNode a_json, Action<bool> a_onFinish)
			: base(a_json, a_onFinish)
		{
		}

		/// <summary>
		/// The view of the running scenario; null when none runs.
		/// </summary>
		public static void SetView(QHView a_view)
		{
			sView = a_view;
		}

		public override bool PreStart()
		{
			if (!base.PreStart() || sView == null)
				return false;

			foreach (TargetChooseInfo info in UnityEngine.Object.FindObjectsOfType<TargetChooseInfo>())
			{
				if (info.index == _targetIndex && info.interactZone != null && info.interactZone.activeInHierarchy)
				{
					_target = info.interactZone;
				}
			}

			if (_target == null)
				return false;

			_viewData.AddTapWidget(_target, _arrowData);
			return true;
		}

		protected override void parseJson(JSONNode json)
		{
			base.parseJson(json);
			switch (json[QHJson.KEY_TARGET].Value)
			{
				case QHJson.TARGET_HARD:	_targetIndex = 1; break;
				case QHJson.TARGET_SPECIAL:	_targetIndex = 2; break;
				default:					_targetIndex = 0; break;
			}
			_arrowData = GuideViewData.TryGetArrowData(json);
		}

		protected override bool needToFinishOnSceneUnload { get { return true; } }

		protected override void OnPress(bool a_down)
		{
			if (!a_down)
				finish(UICamera.currentTouch.pressed == _target);
		}
	}
}
