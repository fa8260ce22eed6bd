/*
 * Drives the guide panel. Each step fades the panel out, hides its child components, restores the
 * camera, then shows the new step and fades back in. Activate creates the alpha tween and the
 * arrow and must run before the other methods. NextStep and Hide store step data and a callback,
 * and animComplete runs either at once for an instant hide or when the tween finishes. It then
 * starts the stored step if the panel ended hidden. Widget steps tune the camera to the first
 * widget and point the arrow at every target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace guidance {
	/// <summary>
	/// Main view. Shows Arrow which points to the widget.
	/// </summary>
	public class GuideView : MonoBehaviour {

		private const float ANIM_TIME = 0.2f;

		public GuideCamera ViewCamera;
		public UIPanel Panel;
		public GuideEventHandler EventHandler;
		public GuideArrow ArrowPrefab;

		/// <summary>
		/// Holds every child made through addComponent; Deactivate destroys them and nulls the
		/// list, so Activate must run again before further use.
		/// </summary>
		private List<GameObject>	m_Components;

		/// <summary>
		/// Null after Hide, which keeps animComplete from starting a step.
		/// </summary>
		private GuideViewData 		m_Data;				// current data

		private System.Action m_OnHideComplete;

		private TweenAlpha m_AlphaAnimator;

		private GuideArrow m_Arrow;
		
		public virtual void Activate() {

			m_AlphaAnimator = TweenAlpha.Begin( Panel.gameObject, 0, 1 );
			// from, to and duration are set so PlayForward fades in and PlayReverse fades out over
			// ANIM_TIME.
			m_AlphaAnimator.from = 0;
			m_AlphaAnimator.to = 1;
			m_AlphaAnimator.duration = ANIM_TIME;

			m_Arrow = addComponent( ArrowPrefab );

			// With no data yet, the instant hide only deactivates the components and reverts the
			// camera.
			hideAll( true );

			m_AlphaAnimator.SetOnFinished ( animComplete );

			EventHandler.Activate();
		}

		public virtual void Deactivate() {
			m_OnHideComplete = null;

			EventHandler.Clear();

			for (int i = 0; i < m_Components.Count; i++) {
				Destroy( m_Components[i] );
			}
			m_Components.Clear();
			m_Components			= null;
		}

		public void Hide( System.Action onComplete ) {
			m_Data = null;
			m_OnHideComplete = onComplete;
			// Fades out if something is visible; otherwise it completes at once so onComplete
			// still runs.
			hideAll( !isSomethingActive() );
		}

		public void NextStep( System.Action onStartNextStep, GuideViewData comData ) {

			if( m_Data != null  &&  m_Data.isWidgetStep ) {
				finishWidgetStep();
			}

			m_OnHideComplete = onStartNextStep;
			m_Data = comData;

			// Delay showing widget until level is loaded (if a scene is loading)
			bool waitForLevelLoad = m_Data.levelLoading;
			// Otherwise the fade-out's finish callback starts the new step once the panel is
			// hidden.
			hideAll( waitForLevelLoad  ||  ! isSomethingActive() );
		}

		protected TComponent addComponent<TComponent>( TComponent prefab ) where TComponent : MonoBehaviour {

			TComponent com = GameObjectUtils.AddChild<TComponent>( Panel.gameObject, prefab, true );
			addComponentGO( com.gameObject );
			return com;
		}

		private void addComponentGO( GameObject go )
		{
			if (m_Components == null)
			{
				m_Components = new List<GameObject>();
			}

			m_Components.Add( go );
		}

		protected virtual void startStep( bool animate ) {

			if( m_Data.isWidgetStep ) {
				startWidgetStep();
			}

			if( animate ) {
				m_AlphaAnimator.tweenFactor = 0;
				m_AlphaAnimator.PlayForward();
			}
		}

		protected virtual void startWidgetStep() {

			// Only the first widget sets the camera, so a widget step needs at least one widget.
			List<GameObject> widgets = new List<GameObject>( m_Data.allWidgets );
			ViewCamera.TuneTo( widgets[0], m_Data.customCamera );

			List<GuideArrow.Data> arrowData = new List<GuideArrow.Data>( m_Data.allArrowData );
			// With no arrow data the arrow stays inactive, as deactivateAll left it.
			if( arrowData.Count > 0 ) {
				m_Arrow.gameObject.SetActive(true);
				m_Arrow.PointTo( arrowData, ViewCamera.viewScale );
			}
		}

		protected virtual void finishWidgetStep() {
		}

		protected T getData<T>() where T : GuideViewData {
			return m_Data as T;
		}

		private void hideAll( bool instant ) {

			if( instant ) {
				m_AlphaAnimator.tweenFactor = 0;
				// Alpha drops to 0 at once, so animComplete sees a hidden panel and goes on to the
				// next step.
				m_AlphaAnimator.Sample( 0, true );
				animComplete();
				return;
			}

			m_AlphaAnimator.PlayReverse();
		}

		private void animComplete() {

			// After PlayForward the value is 1 and nothing follows; after PlayReverse or an
			// instant hide it is 0, and the next step starts.
			bool wasVisible = m_AlphaAnimator.value > 0.5f;
			m_AlphaAnimator.enabled = false;

			if( wasVisible ) {
				return;
			}

			deactivateAll();

			ViewCamera.Revert();

			if( m_Data != null ) {
				startStep( true );
			}

			if( m_OnHideComplete != null ) {
				// Cleared before the call so a later animComplete cannot run it twice, and a callback
				// that starts the next step keeps its own.
				System.Action onHideComplete = m_OnHideComplete;
				m_OnHideComplete = null;
				onHideComplete();
			}
		}

		private void deactivateAll() {
			for (int i = 0; i < m_Components.Count; i++) {
				m_Components[i].SetActive( false );
			}
		}

		/// <summary>
		/// Checks activeSelf only, so a component under an inactive parent still counts as active.
		/// </summary>
		private bool isSomethingActive() {
			for (int i = 0; i < m_Components.Count; i++) {
				if( m_Components[i].activeSelf ) {
					return true;
				}
			}
			return false;
		}
   }
}
