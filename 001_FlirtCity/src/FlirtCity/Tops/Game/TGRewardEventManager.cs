/*
 * Turns "TopReward" server events into award windows. Each valid event that is not already pending
 * is added to the active set, queued, and followed by a topsGetById request. Each reply to that
 * request dequeues the oldest event and hands it the top info, so replies are matched to events
 * purely by order. When the player collects, the event leaves the active set and a
 * topsReceiveReward request is sent. Init must run before events arrive or Reset is called.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace FlirtCity.Tops.Game
{
	public static class TGRewardEventManager
	{	
		private const string EVENT_REWARD_NAME = "TopReward";

		private static Queue<TGRewardEvent> _sRequestQueue;
		private static HashSet<TGRewardEvent> _sActiveEvents;
		
		public static void Init()
		{
			_sActiveEvents = new HashSet<TGRewardEvent>();
			_sRequestQueue = new Queue<TGRewardEvent>();

			var rb = SingletonBehaviour<RequestBehaviour>.instance;
			rb.eventParser.SetListener(EVENT_REWARD_NAME, ParseTopRewardEvent);
			rb.SetHandler(RequestBehaviour.Requests.topsGetById, HandleTopGetByID);
		}

		public static void Reset()
		{
			_sRequestQueue.Clear();
			_sActiveEvents.Clear();
		}

		private static void ParseTopRewardEvent(JSONNode jsonData)
		{
			TGRewardEvent topEvent = new TGRewardEvent(OnGetReward);
			bool eventIsOk = topEvent.Parse(jsonData);
			if (!eventIsOk)
				return;
			
			// Both checks compare by id and place, so a repeated event for an award that is still
			// pending or still shown is dropped.
			if (_sRequestQueue.Contains(topEvent))
				return;

			if (_sActiveEvents.Contains(topEvent))
				return;

			_sActiveEvents.Add(topEvent);
			_sRequestQueue.Enqueue(topEvent);
			
			// The id is sent wrapped in double quotes, so id 42 is sent as "42" including the
			// quote marks.
			string topIdAsString = string.Format("\"{0}\"", topEvent.id);
			SingletonBehaviour<RequestBehaviour>.instance.SendMinorReadyRequest(RequestBehaviour.Requests.topsGetById, topIdAsString);
		}
		
		private static void HandleTopGetByID(JSONNode json)
		{
			// A reply with nothing queued is ignored.
			if (_sRequestQueue.Count == 0)
				return;
			
			TGRewardEvent topEvent = _sRequestQueue.Dequeue();
			topEvent.OnGetTopInfo(json);
		}

		private static void OnGetReward(TGRewardEvent rewardEvent)
		{
			bool hadReward = _sActiveEvents.Remove(rewardEvent);
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.topsReceiveReward);
		}
	}
}
