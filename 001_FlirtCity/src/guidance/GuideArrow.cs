/*
 * Places a guide arrow beside one or more widgets and, when there are several, cycles it between
 * them by flickering its alpha. PointTo turns each target's collider bounds, side and shift into a
 * Vector4 that holds the local position in x, y, z and the rotation in degrees in w. With one
 * target the arrow stays still and fully opaque. With more, each fade-out moves it to the next
 * stored position while it is hidden, and the tweener's finish callback uses the event dispatcher
 * to schedule the opposite direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace guidance {

	public class GuideArrow : MonoBehaviour {

		// IN: the object that we want the block highlight and arrow point to
		public class Data {

			/// <summary>
			/// Must be set before PointTo, which reads its world bounds when the positions are
			/// computed.
			/// </summary>
			public BoxCollider widget;
			public GuideJSON.EPos pos { get; private set; }
			public float shift { get; private set; }

			public void SetWidget( BoxCollider widgetBox ) {
				widget = widgetBox;
			}

			public void Parse( SimpleJSON.JSONNode json ) {

				// pos picks the side of the widget, and shift is the extra gap beyond that edge; a
				// missing "shift" key reads as 0 through AsFloat.
				pos = GuideJSON.ToPos( json["pos"] );
				shift = json["shift"].AsFloat;
			}
		}

		// value == 0 is invisible. Used to flicker arrow
		public UITweener alphaTweener;
		
		/// <summary>
		/// One entry per target, in the order given to PointTo.
		/// </summary>
		private List<Vector4> mArrowPositions;
		/// <summary>
		/// Starts at -1, so the first SetNextArrowPosition selects index 0.
		/// </summary>
		private int mPositionIndex;

		private void Awake() {
			mArrowPositions = new List<Vector4>();
			alphaTweener.SetOnFinished( OnAlphaAnimationFinished );
			ResetAlphaAnimation();
		}

		private void OnDestroy() {
			ClearCallbacks();
		}

		private void StartAlphaAnimation() {
			alphaTweener.Sample( 0f, false );
			alphaTweener.PlayForward();
		}

		private void ResetAlphaAnimation() {
			alphaTweener.enabled = false;
			alphaTweener.Sample( 1f, false );

			// Dropping the pending single calls keeps a PlayForward or PlayReverse that is already
			// scheduled from restarting the flicker after a reset.
			ClearCallbacks();
		}

		private void ClearCallbacks() {
			SingletonBehaviour<EventDispatcher>.instance.RemoveSingleCall(
				alphaTweener.PlayReverse );
			SingletonBehaviour<EventDispatcher>.instance.RemoveSingleCall(
				alphaTweener.PlayForward );
		}

		private void OnAlphaAnimationFinished() {

			// A finished forward play means the arrow has just become fully visible, so it fades
			// out again from the same position.
			if( alphaTweener.direction == AnimationOrTween.Direction.Forward ) {

				SingletonBehaviour<EventDispatcher>.instance.AddSingleCall( 
					alphaTweener.PlayReverse, false );

				return;
			}

			// Current animation is reverse; hide arrow

			SetNextArrowPosition(); // Arrow moves while hidden

			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall( 
				alphaTweener.PlayForward, false );
		}

		public void PointTo( IList<Data> dataList, float scale ) {

			// Reset before refilling, so the first SetNextArrowPosition below lands on the first
			// target.
			mPositionIndex = -1;
			mArrowPositions.Clear();

			TransformUtils.SetScaleXY( transform, scale );

			foreach( Data data in dataList ) {
				mArrowPositions.Add( GetArrowPos( data ) );
			}

			// With two targets the arrow fades in at target 0, fades out, jumps to target 1, fades
			// in, fades out and wraps back to 0.
			if( mArrowPositions.Count > 1) {
				SetNextArrowPosition();
				StartAlphaAnimation();
				return;
			}

			// Only one pointer - no flickering
			SetNextArrowPosition();
			// This also cancels flicker calls left over from an earlier PointTo that had several
			// targets.
			ResetAlphaAnimation();
		}

		// Arrow is linked (position and visibility)
		// To hide arrow, we animate it's alpha to 0.
		// To move, SetNextArrowPosition() when the arrow is invisible.
		private void SetNextArrowPosition() {

			mPositionIndex++;
			// Wraps around; an empty list makes the indexing below throw, so PointTo needs at
			// least one Data.
			if (mPositionIndex >= mArrowPositions.Count) {
				mPositionIndex = 0;
			}

			Vector4 v = mArrowPositions[mPositionIndex];
			transform.localPosition = (Vector3)v;
			TransformUtils.SetRotation2D(transform, v.w);
		}

		private Vector4 GetArrowPos( Data data ) {

			// Converted into the parent's space so the result is directly usable as
			// transform.localPosition.
			Bounds boundsInScreenSpace = TransformUtils.ConvertBounds(
				data.widget.bounds, transform.parent );

			Vector4 arrowPoint = boundsInScreenSpace.center;
			// Keeps the arrow's own depth; only x and y come from the widget.
			arrowPoint.z = transform.localPosition.z;
			float arrowRotation = 0;

			// The arrow sits outside the chosen edge, with a fixed angle per side; for example
			// bottom with extents.y 40 and shift 10 puts it 50 below the centre, turned 180
			// degrees. Any other pos leaves it at the centre with rotation 0.
			switch ( data.pos ) {
				case GuideJSON.EPos.top:
					arrowPoint.y += boundsInScreenSpace.extents.y;
					arrowPoint.y += data.shift;
					break;

				case GuideJSON.EPos.bottom:
					arrowPoint.y -= boundsInScreenSpace.extents.y;
					arrowPoint.y -= data.shift;
					arrowRotation = 180;
					break;

				case GuideJSON.EPos.left:
					arrowPoint.x -= boundsInScreenSpace.extents.x;
					arrowPoint.x -= data.shift;
					arrowRotation = +90;
					break;

				case GuideJSON.EPos.right:
					arrowPoint.x += boundsInScreenSpace.extents.x;
					arrowPoint.x += data.shift;
					arrowRotation = 270;
					break;

				// Corner cases offset both axes by their extents and by shift on each axis.
				case GuideJSON.EPos.bottom_left:
					arrowPoint.x -= boundsInScreenSpace.extents.x;
					arrowPoint.x -= data.shift;
					arrowPoint.y -= boundsInScreenSpace.extents.y;
					arrowPoint.y -= data.shift;
					arrowRotation = 135;
					break;

				case GuideJSON.EPos.bottom_right:
					arrowPoint.x += boundsInScreenSpace.extents.x;
					arrowPoint.x += data.shift;
					arrowPoint.y -= boundsInScreenSpace.extents.y;
					arrowPoint.y -= data.shift;
					arrowRotation = 225;
					break;

				case GuideJSON.EPos.top_left:
					arrowPoint.x -= boundsInScreenSpace.extents.x;
					arrowPoint.x -= data.shift;
					arrowPoint.y += boundsInScreenSpace.extents.y;
					arrowPoint.y += data.shift;
					arrowRotation = 45;
					break;

				case GuideJSON.EPos.top_right:
					arrowPoint.x += boundsInScreenSpace.extents.x;
					arrowPoint.x += data.shift;
					arrowPoint.y += boundsInScreenSpace.extents.y;
					arrowPoint.y += data.shift;
					arrowRotation = 315;
					break;
			}

			arrowPoint.w = arrowRotation;
			return arrowPoint;
		}
	}
}
