/*
 * Dispatches a JSON array of server events to callbacks registered by name: each element's "class"
 * string selects the callback, and its "data" node is passed in. There is one callback per name,
 * so setting a name again replaces the previous callback.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;

namespace FlirtCity.Game
{
	public class EventParser
	{
		// Properties & Variables.
		private Dictionary<string, Action<JSONNode>> _eventListeners;

		// Constructors.
		public EventParser()
		{
			_eventListeners = new Dictionary<string, Action<JSONNode>>();
		}

		// Public methods.
		public void SetListener(string eventName, Action<JSONNode> callback)
		{
			_eventListeners[eventName] = callback;
		}

		public bool RemoveListener(string eventName)
		{
			return _eventListeners.Remove(eventName);
		}

		public void ParseEvents(JSONArray eventArr)
		{
			if (eventArr == null || eventArr.Count == 0) return;

			for (int i = 0; i < eventArr.Count; i++)
			{
				var eventName = eventArr[i]["class"].Value;
				Action<JSONNode> eventAction;
				// Events with no registered listener are skipped without error, and an empty or
				// null array returns at once.
				if (_eventListeners.TryGetValue(eventName, out eventAction))
				{
					var data = eventArr[i]["data"];
					eventAction(data);
				}
			}
		}
	}
}
