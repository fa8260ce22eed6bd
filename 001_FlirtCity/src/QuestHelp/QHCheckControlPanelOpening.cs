/*
 * Branching quest-help step that reads a scene object path from the "widget" key and picks case 0
 * when that object's CityControllPanel is hidden, 1 otherwise.
 */
using System;

using SimpleJSON;
using UnityEngine;

namespace QuestHelp {

	public class QHCheckControlPanelOpening : QHSwitchCommand {

		private string          mControlPanelPath;
		private CityControllPanel   mControlPanel;


		public QHCheckControlPanelOpening( JSONNode json, Action<bool> onFinish )
			:   base( json, onFinish ) {
		}

		public override bool PreStart() {
			// The lookup runs when the step is about to start, so the object must exist and be
			// active in the scene by then.
			GameObject go = GameObject.Find( mControlPanelPath );
			mControlPanel = go.GetComponent<CityControllPanel>();

			return base.PreStart();
		}

		protected override void parseJson( JSONNode json ) {
			base.parseJson( json );
			mControlPanelPath       = json["widget"].Value;
		}

		protected override int GetSwitchCase() {
			return (mControlPanel.isPanelHidden ? 0 : 1);
		}
	}
}
