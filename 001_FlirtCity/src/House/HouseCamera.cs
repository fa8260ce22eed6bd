/*
 * Moves an orthographic camera between a whole-house view and a framed room. Each target position
 * and size comes from a Bounds, and LateUpdate then does one of two things: it interpolates toward
 * the targets (AnimIn, AnimOut, Scroll), or it clamps horizontal panning inside the current bounds
 * (Observe, InRoom). SetRestrictions starts a zoom into a room, and Reset heads back to the
 * main-view bounds that Awake captured from a collider it then destroys. ScrollToCraft defers a
 * horizontal scroll until RoomOpened fires, while ScrollToRoomSlot scrolls at once. Awake must run
 * before any other call, because it caches the camera, the transform and the main bounds.
 */
using UnityEngine;
using System;

namespace House
{
	public class HouseCamera : MonoBehaviour 
	{
		/// <summary>
		/// LateUpdate uses these values to choose between clamped panning (Observe, InRoom), a
		/// one-second zoom (AnimIn, AnimOut) and a 0.1-second scroll (Scroll).
		/// </summary>
		public enum E_State : int
		{
			Observe,
			AnimIn,
			InRoom,
			AnimOut,
			Scroll,
		};

		/// <summary>
		/// Raised by OnAnimEnd when either AnimIn or AnimOut finishes; a finished Scroll does not
		/// raise it.
		/// </summary>
		public event System.Action RoomOpened;
		public Collider mainViewBoundsCollider;

		Camera mCamera;
		Transform mTransf;
		/// <summary>
		/// Scroll destination in world space, clamped by CheckTargetPosition; it is separate from
		/// mTargetPos, which is the interpolation target.
		/// </summary>
		Vector3 mTargetPosition;
		Vector3 mPos;
		Vector3 mTargetPos;
		float mTargetScale;
		const float ANIMATION_TIME = 1f;
		/// <summary>
		/// Seconds since the last target change; SetPosition and SetScale reset it to 0, and
		/// UpdateAnim caps it at the animation time.
		/// </summary>
		float mAnimaitonProgress;
		/// <summary>
		/// Current framing bounds, used both as the zoom target and as the limit for panning and
		/// scrolling.
		/// </summary>
		Bounds mRestrictBounds;
		Bounds mRestrictFullViewBounds;
		Bounds mMainViewBound;
		E_State state;

		private void Awake()
		{
			//Init
			mAnimaitonProgress = 1f;
			mTransf = transform;
			mCamera = GetComponent<Camera>();
			mPos = mTransf.position;
			mTargetPos = mTransf.position;
			mTargetScale = mCamera.orthographicSize;
			state = E_State.Observe;

			//Bounds
			mMainViewBound = mainViewBoundsCollider.bounds;
			// The bounds struct was already copied, so destroying the collider's object does not
			// affect mMainViewBound.
			mainViewBoundsCollider.gameObject.SetActive(false);
			Destroy(mainViewBoundsCollider.gameObject);
			// State stays Observe here, so these targets are not animated toward; UpdateInRoom
			// clamps against the new bounds instead.
			SetBounds(mMainViewBound);
		}

		public void SetRestrictions(Bounds bounds)
		{
			SetBounds(bounds);
			// Set after SetBounds, so the zoom starts with progress already reset to 0.
			state = E_State.AnimIn;
		}

		public void ScrollToCraft(string target, Transform root)
		{
			mTargetPosition = root.FindChild(target).position;
			// ScrollAfterRoomOpening unsubscribes itself, so each call produces one scroll, after
			// the next RoomOpened.
			RoomOpened += ScrollAfterRoomOpening;
		}

		public void ScrollToRoomSlot(string target, Transform root)
		{
			mTargetPosition = root.FindChild(target).position;
			ScrollAfterRoomOpening();
		}

		void ScrollAfterRoomOpening()
		{
			CheckTargetPosition();
			// Keeps the camera's current y; z becomes 0 through the Vector2-to-Vector3 conversion.
			Vector2 pos = new Vector2(mTargetPosition.x, transform.position.y);
			SetPosition(pos);
			state = E_State.Scroll;
			RoomOpened -= ScrollAfterRoomOpening;
		}

		void SetBounds(Bounds bounds)
		{
			//Update position
			Vector3 pos = bounds.center;
			mRestrictBounds = bounds;
			SetPosition(pos);

			//Update scale
			float scale = bounds.size.y / 2f;
			SetScale(scale);
		}

		private void SetPosition(Vector3 pos)
		{
			mTargetPos = pos;
			mAnimaitonProgress = 0f;
		}

		private void SetScale(float scale)
		{
			mTargetScale = scale;
			mAnimaitonProgress = 0f;
		}

		void LateUpdate()
		{
			switch (state)
			{
				case E_State.Observe:
				case E_State.InRoom:
					UpdateInRoom();
					break;
				case E_State.AnimIn:
				case E_State.AnimOut:
					UpdateAnim();
					break;
				case E_State.Scroll:
					UpdateScrollToAnim();
					break;
			}
		}

		void UpdateAnim()
		{
			UpdateAnim(ANIMATION_TIME);
		}

		void UpdateScrollToAnim()
		{
			UpdateAnim(ANIMATION_TIME / 10f);
		}

		void UpdateAnim(float animationTime)
		{
			// When already at the target, the animation ends this frame without moving.
			if (FloatHelper.EqualVector3(mPos, mTargetPos) && Mathf.Approximately(mTargetScale, mCamera.orthographicSize))
			{
				OnAnimEnd();
			}
			else
			{
				mAnimaitonProgress += Time.deltaTime;

				if (mAnimaitonProgress > animationTime)
				{
					mAnimaitonProgress = animationTime;
				}

				// Interpolates from the current value, with t rising toward 1 as time passes. With
				// 1 s and 0.02 s frames, t is 0.02, then 0.04, and so on, which eases out. The
				// camera lands exactly on the target when t reaches 1.
				mPos = Vector3.Lerp(mPos,mTargetPos,mAnimaitonProgress / animationTime);
				mTransf.position = mPos;
				mCamera.orthographicSize = Mathf.Lerp(mCamera.orthographicSize,mTargetScale,mAnimaitonProgress / animationTime);

				// The cap at animationTime makes this check succeed on the final frame.
				if (Mathf.Approximately(mAnimaitonProgress, animationTime))
				{
					OnAnimEnd();
				}
			}
		}

		void UpdateInRoom()
		{
			// Projects the bounds corners to screen pixels so the room's on-screen width can be
			// compared with Screen.width.
			Vector3 cameraMinPoint = mCamera.WorldToScreenPoint(mRestrictBounds.min);
			Vector3 cameraMaxPoint = mCamera.WorldToScreenPoint(mRestrictBounds.max);

			// When the room is narrower than the screen there is nothing to pan, so the camera
			// snaps to the bounds centre, z included.
			if (cameraMaxPoint.x - cameraMinPoint.x < Screen.width)
			{
				//put in center
				if (mTransf.position != mRestrictBounds.center)
				{
					mTransf.position = mRestrictBounds.center;
				}

				return;
			}

			bool needRepos = false;
			float restrictsPosX = 0f;

			// A gap is visible left of the room's left edge; the camera moves so that bounds.min
			// sits at the screen's left edge.
			if (cameraMinPoint.x > 0f)
			{
				Vector3 a = mCamera.ScreenToWorldPoint(Vector3.zero);
				Vector3 b = mCamera.ScreenToWorldPoint(new Vector3(-Screen.width / 2, 0f, 0f));
				// a - b is the world width of half a screen (screen x 0 minus screen x -width/2),
				// so c is the camera centre that puts the left edge at screen x 0.
				Vector3 c = mRestrictBounds.min + (a - b);
				restrictsPosX = mTransf.parent.InverseTransformPoint(c).x;

				needRepos = true;
			}
			else if (cameraMaxPoint.x < Screen.width)
			{
				Vector3 a = mCamera.ScreenToWorldPoint(Vector3.zero);
				Vector3 b = mCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f));
				Vector3 c = mRestrictBounds.max - (b - a);
				restrictsPosX = mTransf.parent.InverseTransformPoint(c).x;

				needRepos = true;
			}

			if (needRepos) 
			{
				// Only local x changes, so vertical position and depth are kept.
				mTransf.localPosition = new Vector3(restrictsPosX, mTransf.localPosition.y, mTransf.localPosition.z);
			}
		}

		void OnAnimEnd()
		{
			// Observe and InRoom end nothing here; a finished Scroll goes back to InRoom silently.
			switch (state)
			{
				case E_State.AnimIn:
					state = E_State.InRoom;
					SaveCalls.Call(RoomOpened);
					break;
				case E_State.AnimOut:
					state = E_State.Observe;
					SaveCalls.Call(RoomOpened);
					break;
				case E_State.Scroll:
					state = E_State.InRoom;
					break;
			}
		}

		public void Reset()
		{
			mTargetPos = Vector3.zero;
			mTargetScale = 1f;
			SetBounds(mMainViewBound);

			// Only settled states start AnimOut. A running animation keeps its state but now heads
			// to the main-view targets that SetBounds just set.
			if (state == E_State.InRoom ||
				state == E_State.Observe)
			{
				state = E_State.AnimOut;
				mAnimaitonProgress = 0f;
			}
		}

		/// <summary>
		/// Clamps mTargetPosition.x so that half a screen width on each side stays within the
		/// bounds. For bounds x 0..20 and half-width 5, a target x of 18 becomes 15 and a target x
		/// of 2 becomes 5.
		/// </summary>
		void CheckTargetPosition()
		{
			Vector3 a = mCamera.ScreenToWorldPoint(Vector3.zero);
			Vector3 b = mCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f));
			float cX = (b - a).x;

			Vector3 max = mRestrictBounds.max;
			Vector3 min = mRestrictBounds.min;

			Vector3 tp = mTargetPosition;

			if (tp.x + cX > max.x)
			{
				mTargetPosition = new Vector3(max.x - cX, tp.y, tp.z);
			}
			else if (tp.x - cX < min.x)
			{
				mTargetPosition = new Vector3(min.x + cX, tp.y, tp.z);
			}
		}
	}
}
