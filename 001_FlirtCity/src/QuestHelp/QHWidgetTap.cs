/*
 * Timed step that asks the player to tap a widget. parseJson picks either a custom widget from the
 * factory or a widget name, plus drag, camera and arrow settings. PreStart resolves the target and
 * registers it with the view data, and presses then decide the outcome. A press-down elsewhere or
 * a drag ends the step false, while a release on the target ends it true.
 */
using System;
using SimpleJSON;
using UnityEngine;
using guidance;

namespace QuestHelp
{
	public class QHWidgetTap : QHTimeCommand
	{
		protected GameObject _target;
		private string _widgetName;
		private GuideArrow.Data mArrowData;
		private QHCustomWidgetTap _customWidget;
		private bool _isDragable;
		
		public QHWidgetTap( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}

		public override bool PreStart()
		{
			if ( !base.PreStart() )
				return false;
			
			// A custom widget can veto the start. A named widget is found with GameObject.Find,
			// which only returns active objects.
			if ( _customWidget != null )
			{
				if ( !_customWidget.CanStart() )
					return false;
				_target = _customWidget.GetWidget();
			}
			else
				_target = GameObject.Find( _widgetName );
			
			_viewData.AddTapWidget( _target, mArrowData );
			return true;
		}
		
		public override void Start()
		{
			base.Start();
			// The drag handler is added only for dragable steps, and clear removes it under the
			// same flag.
			if ( _isDragable )
				SingleSceneBehaviour<GuideEventHandler>.instance.DragHandler += OnDrag;
		}
		
		protected override void parseJson( JSONNode json )
		{
			base.parseJson( json );
			
			if ( JsonUtils.HasKey( json, "custom_widget" ) )
			{
				JSONNode customDataNode;
				JsonUtils.TryGetValue( json, "custom_data", out customDataNode );
				_customWidget = QHCustomWidgetFactory.Create( json["custom_widget"], customDataNode );
			}
			else
				_widgetName = GuideViewData.GetWidgetName( json );
			
			if ( JsonUtils.HasKey( json, "is_dragable" ) )
				_isDragable = json["is_dragable"].AsBool;
			else
				_isDragable = false;
			
			if ( JsonUtils.HasKey( json, "custom_camera" ) )
				_viewData.SetCustomCamera( json["custom_camera"] );
			mArrowData = GuideViewData.TryGetArrowData( json );
		}
		
		protected override void clear()
		{
			if ( _isDragable )
				SingleSceneBehaviour<GuideEventHandler>.instance.DragHandler -= OnDrag;
			base.clear();
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
		
		private void OnDrag()
		{
			finish( false );
		}

		protected override void OnPress( bool a_down )
		{
			if ( a_down )
			{
				// Any press-down that does not land on the target fails the step immediately.
				if ( UICamera.currentTouch.pressed != _target )
					finish( false );
			}
			else
				finish( UICamera.currentTouch.pressed == _target );
		}
	}
}
