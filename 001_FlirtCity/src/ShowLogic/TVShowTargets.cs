using System;
using System.Collections.Generic;
using SimpleJSON;

namespace ShowLogic
{
	/// <summary>
	/// Rivals offered for the selected show: the server's picks, easiest first, and friends
	/// that can be chosen instead. Each parse replaces its list and raises OnTargetsUpdate.
	/// </summary>
	public class TVShowTargets
	{
		readonly List<TVShowTarget> mTargets = new List<TVShowTarget>();
		readonly List<TVShowTarget> mFriendTargets = new List<TVShowTarget>();

		public event Action OnTargetsUpdate;

		public int Count
		{
			get { return mTargets.Count; }
		}

		public IList<TVShowTarget> targets
		{
			get { return mTargets; }
		}

		public IList<TVShowTarget> friendTargets
		{
			get { return mFriendTargets; }
		}

		/// <summary>
		/// Null for an index with no target.
		/// </summary>
		public TVShowTarget Get(int index)
		{
			return index >= 0 && index < mTargets.Count ? mTargets[index] : null;
		}

		public TVShowTarget GetFriend(int index)
		{
			return index >= 0 && index < mFriendTargets.Count ? mFriendTargets[index] : null;
		}

		public void ParseAddTargets(JSONNode json)
		{
			Parse(TargetsArray(json), mTargets, false);
		}

		public void ParseFriendTargets(JSONNode json)
		{
			Parse(TargetsArray(json), mFriendTargets, true);
		}

		public void Clear()
		{
			mTargets.Clear();
			mFriendTargets.Clear();
		}

		/// <summary>
		/// The body is the array itself or holds it under "targets".
		/// </summary>
		static JSONNode TargetsArray(JSONNode json)
		{
			return JsonUtils.HasKey(json, "targets") ? json["targets"] : json;
		}

		void Parse(JSONNode json, List<TVShowTarget> list, bool isFriend)
		{
			list.Clear();
			for (int i = 0; i < json.Count; i++)
			{
				list.Add(TVShowTarget.Parse(json[i], isFriend));
			}
			SaveCalls.Call(OnTargetsUpdate);
		}
	}
}
