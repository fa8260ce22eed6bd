/*
 * Holds one top-reward event parsed from server JSON: the top id, the place and the reward
 * resources. Once the top's description arrives, it opens an award window for that event. When the
 * player takes the reward, it reports back through the callback given to the constructor. Equality
 * and hashing use only the id and the place, so two events for the same top and place count as
 * duplicates in sets and queues.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using FlirtCity.Tops.Interface.Award;
using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Game
{
	public class TGRewardEvent
	{
		private string _id;
		private List<UserResource> _reward;
		private int _place;
		
		private System.Action<TGRewardEvent> _onGetRewardCallback;
		
		public TGRewardEvent(System.Action<TGRewardEvent> onGetRewardCallback)
		{
			_onGetRewardCallback = onGetRewardCallback;
		}

		public string id 
		{
			get {return _id;}
		}

		/// <summary>
		/// Returns false as soon as the id is empty or "0", or the place is not positive, leaving
		/// the later fields unset.
		/// </summary>
		public bool Parse(JSONNode jsonData)
		{
			_id = jsonData["top"].Value;
			if (StringUtils.IsEmptyOrZero(_id)) // if id is null or empty or "0"
				return false;
			
			_place = jsonData["place"].AsInt;
			// Places start at 1, so a place of zero or below rejects the event.
			if (_place <= 0)
				return false;
			
			JSONClass rewObject = jsonData["reward"].AsObject;
			_reward = UserResource.ParseKeyValuePairs(rewObject);

			return true;
		}
		
		public void OnGetTopInfo(JSONNode json)
		{
			TLCategoryDesc desc = TGDataManager.ParseCatDescription(json["body"]);
			// No window is shown if the description in the reply's body cannot be parsed.
			if (desc == null)
				return;

			UserResource[] resArray = _reward != null ? _reward.ToArray() : null;

			// The window calls OnGetReward when the player collects, and that forwards this event
			// to the owner's callback.
			var winInfo = new TIAwardWinInfo(_place, resArray, desc.title, OnGetReward);
			Singleton<winSystem.WinManager>.instance.ShowWindow(winInfo);
		}

		private void OnGetReward()
		{
			SaveCalls.Call(_onGetRewardCallback, this);
		}
		
		public override int GetHashCode()
		{
			return _id.GetHashCode() ^ _place.GetHashCode();
		}

		public override bool Equals(System.Object obj)
		{
			TGRewardEvent eventObj = obj as TGRewardEvent;
			if (eventObj == null)
				return false;
			
			return _id.Equals(eventObj._id) && _place.Equals(eventObj._place);
		}
	}
}
