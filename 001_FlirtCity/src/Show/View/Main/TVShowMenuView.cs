/*
 * Controls a side menu that the user can drag horizontally or tap to toggle, and that the
 * presenter can show and hide. Init must run before the other methods, since it caches the
 * transform and panel and subscribes to the presenter's button events; Destroy removes those
 * subscriptions. During a drag, OnPress fixes a plane at the touch point and OnDrag moves the menu
 * by the touch's motion along local x, clamped between the closed and opened x. Every end state is
 * reached by tweening localPosition, and mOpened remembers the last open or closed choice.
 */
using UnityEngine;
using ShowLogic;

namespace Show.View.Main {
	public class TVShowMenuView : MonoBehaviour {

		public TweenPosition tweener;
		public Vector3 OpenedPosition;
		public Vector3 ClosedPosition;
		public Vector3 HidenPosition;

		MainShowPresenter mShowPresenter;

		Transform mTransf;

		// drag
		bool mOpened = true;
		Vector2 mDelta = Vector2.zero;
		/// <summary>
		/// Scaling keeps only the local x component of a drag offset, so the menu slides
		/// horizontally.
		/// </summary>
		Vector3 mScale = new Vector3(1, 0, 0);
		Vector3 mLastPos;
		UIPanel mPanel;
		Plane mPlane;

		public void Init( MainShowPresenter showPresenter ) {
			mTransf = transform;

			mLastPos = mTransf.position;
			FindPanel();

			mShowPresenter = showPresenter;

			UpdateView();

			mShowPresenter.OnShowButtons += ShowMenu;
			mShowPresenter.OnHideButtons += HideMenu;
		}

		public void Destroy() {
			mShowPresenter.OnShowButtons -= ShowMenu;
			mShowPresenter.OnHideButtons -= HideMenu;
		}

		void ShowMenu() {
			LaunchTweener( mOpened ? OpenedPosition : ClosedPosition );
		}

		void HideMenu() {
			LaunchTweener( HidenPosition );
		}


		void OnPress (bool pressed) {
			if (pressed) {
				Transform trans = UICamera.currentCamera.transform;
				mLastPos = UICamera.lastHit.point;
				mPlane = new Plane((mPanel != null ? mPanel.cachedTransform.rotation : trans.rotation) * Vector3.back, mLastPos);
			}
		}

		void FindPanel () {
			mPanel = mTransf != null ? UIPanel.Find(transform, false) : null;
		}

		public void UpdateView() {
			gameObject.SetActive( mShowPresenter.showMenu );
		}

		public void OnDrag ( Vector2 delta ) {
			mDelta = delta;
			if ( NGUITools.GetActive(gameObject) ) {
				// With BasedOnDelta, NGUI sends the click only if the touch moved little, so a
				// real drag does not also toggle the menu.
				UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
				Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
				float dist = 0f;
		
				if (mPlane.Raycast(ray, out dist)) {
					Vector3 currentPos = ray.GetPoint(dist);
					Vector3 offset = currentPos - mLastPos;
					mLastPos = currentPos;

					if (offset.x != 0f || offset.y != 0f) {
						offset = mTransf.InverseTransformDirection(offset);
						offset.Scale(mScale);
						offset = mTransf.TransformDirection(offset);
					}
					
					// Adjust the position and bounds
					mTransf.position += offset;
					
					if (mTransf.localPosition.x > OpenedPosition.x) {
						mTransf.localPosition = OpenedPosition;
					} else if (mTransf.localPosition.x < ClosedPosition.x) {
						mTransf.localPosition = ClosedPosition;
					}
				}
			}
		}
		public void OnDragEnd() {
			// The direction of the last drag delta decides the end state; a zero or leftward delta
			// closes the menu.
			if ( mDelta.x > 0 ) {
				// opened
				mOpened = true;
				LaunchTweener( OpenedPosition );
			} else {
				// closed
				mOpened = false;
				LaunchTweener( ClosedPosition );
			}
		}

		void LaunchTweener( Vector3 to) {
			tweener.from = mTransf.localPosition;
			tweener.to = to;
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}

		// handle click
		public void OnClick() {
			mOpened = !mOpened;
			if ( mOpened ) {
				// Open
				LaunchTweener( OpenedPosition );
			} else {
				// Close
				LaunchTweener( ClosedPosition );
			}
		}

	}
}
