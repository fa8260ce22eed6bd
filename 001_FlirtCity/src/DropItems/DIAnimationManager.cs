/*
 * A single shared component moves icons from where each stood when queued toward target over
 * FLIGHT_TIME seconds. AddAnimation queues a Flight, and each Update advances all flights; a
 * finished one is dropped, its icon destroyed if asked, then its callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DropItems
{
	/// <summary>
	/// Flies collected drop item icons to the storage button (or up off the screen when there is
	/// none), then hides or destroys them and calls back.
	/// </summary>
	public class DIAnimationManager : MonoBehaviour
	{
		const float FLIGHT_TIME = 0.6f;

		class Flight
		{
			public Transform icon;
			public Vector3 from;
			public bool destroyOnFinish;
			public Action onFinish;
			public float time;
		}

		static DIAnimationManager sInstance;

		public Transform target;

		List<Flight> mFlights = new List<Flight>();

		/// <summary>
		/// Made on first use on a new GameObject when none exists; a scene instance takes the slot
		/// in Awake, and OnDestroy frees it only if it still holds this one.
		/// </summary>
		public static DIAnimationManager instance
		{
			get
			{
				if (sInstance == null)
				{
					sInstance = new GameObject("DIAnimationManager").AddComponent<DIAnimationManager>();
				}
				return sInstance;
			}
		}

		void Awake()
		{
			sInstance = this;
		}

		void OnDestroy()
		{
			if (sInstance == this)
			{
				sInstance = null;
			}
		}

		public void AddAnimation(Transform icon, bool destroyOnFinish, Action onFinish)
		{
			Flight flight = new Flight();
			flight.icon = icon;
			flight.from = icon.position;
			flight.destroyOnFinish = destroyOnFinish;
			flight.onFinish = onFinish;
			mFlights.Add(flight);
		}

		void Update()
		{
			// Walking backwards lets a finished flight be removed without skipping the next one.
			for (int i = mFlights.Count - 1; i >= 0; i--)
			{
				Flight flight = mFlights[i];
				flight.time += Time.deltaTime;
				// t is clamped at 1, so a long frame lands exactly on the end point; 0.3 s in
				// gives t = 0.5, halfway.
				float t = Mathf.Min(1f, flight.time / FLIGHT_TIME);
				// The target is read each frame, so a moving button is followed; without one, the
				// end stays 2 units above the start.
				Vector3 to = target != null ? target.position : flight.from + Vector3.up * 2f;

				// An icon destroyed elsewhere still runs out its time and gets its callback.
				if (flight.icon != null)
				{
					flight.icon.position = Vector3.Lerp(flight.from, to, t);
				}

				if (t >= 1f)
				{
					mFlights.RemoveAt(i);
					if (flight.icon != null && flight.destroyOnFinish)
					{
						Destroy(flight.icon.gameObject);
					}
					SaveCalls.Call(flight.onFinish);
				}
			}
		}
	}
}
