/*
 * Rebuilds the set of running promo events from the server list, creating a SpecialOffer or
 * ItemPacks for each known type name (case ignored). Entries with an empty or unknown type are
 * skipped, and an entry whose Parse throws is logged and left out. The once-a-second tick is
 * hooked into the EventDispatcher when the set becomes non-empty and unhooked when it empties, so
 * ticking stops only after Parse or Reset leaves no events.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace ActionEventNS
{
	/// <summary>
	/// The promo events running for the player (getPromos): each entry's "type" names its
	/// ActionEvent.E_Type. While any exists, each one's OnUpdate ticks once a second with its time
	/// left.
	/// </summary>
	public class UserActionEvent
	{
		private const string KEY_TYPE = "type";
		private const float UPDATE_PERIOD = 1f;

		private Dictionary<ActionEvent.E_Type, ActionEvent> mEvents = new Dictionary<ActionEvent.E_Type, ActionEvent>();
		private float mTimeToUpdate;
		private bool mSubscribed;

		public event Action OnActionEventsChange;

		public ActionEvent GetActionEvent(ActionEvent.E_Type type)
		{
			ActionEvent actionEvent;
			mEvents.TryGetValue(type, out actionEvent);
			return actionEvent;
		}

		public void Parse(JSONNode promos)
		{
			mEvents.Clear();
			if (promos != null)
			{
				for (int i = 0; i < promos.Count; i++)
				{
					JSONNode data = promos[i];
					// Create gives null for a missing or unrecognised type, so such entries are
					// dropped without a log.
					ActionEvent actionEvent = Create(data[KEY_TYPE].Value);
					if (actionEvent == null)
						continue;
					try
					{
						actionEvent.Parse(data);
						// Keyed by the event's own id, so a later entry of the same type replaces
						// an earlier one.
						mEvents[actionEvent.id] = actionEvent;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}

			UpdateSubscription();
			SaveCalls.Call(OnActionEventsChange);
		}

		private static ActionEvent Create(string type)
		{
			if (string.IsNullOrEmpty(type))
				return null;
			if (string.Equals(type, ActionEvent.E_Type.SpecialOffer.ToString(), StringComparison.OrdinalIgnoreCase))
				return new SpecialOffer();
			if (string.Equals(type, ActionEvent.E_Type.ItemPacks.ToString(), StringComparison.OrdinalIgnoreCase))
				return new ItemPacks();
			return null;
		}

		private void UpdateSubscription()
		{
			bool needed = mEvents.Count > 0;
			// The dispatcher is touched only when the needed state changes, so repeated Parse
			// calls never add the handler twice.
			if (needed == mSubscribed)
				return;
			mSubscribed = needed;
			mTimeToUpdate = UPDATE_PERIOD;
			if (needed)
				SingletonBehaviour<EventDispatcher>.instance.OnUpdate += OnUpdate;
			else
				SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;
		}

		private void OnUpdate()
		{
			// Leftover time is not carried over when the timer resets. For example, at 0.3 s
			// frames it goes 1, 0.7, 0.4, 0.1, -0.2, so a tick fires at 1.2 s.
			mTimeToUpdate -= Time.deltaTime;
			if (mTimeToUpdate > 0)
				return;
			mTimeToUpdate = UPDATE_PERIOD;
			// Iterates a copy so that changes to mEvents during an Update do not break the
			// enumeration.
			foreach (ActionEvent actionEvent in new List<ActionEvent>(mEvents.Values))
				actionEvent.Update();
		}

		public void Reset()
		{
			mEvents.Clear();
			UpdateSubscription();
		}
	}
}
