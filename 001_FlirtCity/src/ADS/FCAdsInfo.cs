/*
 * Tracks a state and a numeric limit for each ad type key, rebuilt wholesale by Parse from a JSON
 * object whose entries carry "status" and "limit"; IsAdAvaible and GetAdLimit read that table and
 * return false or 0 for unknown types.
 */
using System.Collections.Generic;
using SimpleJSON;


namespace ADS
{
	public class FCAdsInfo
	{
		private struct AdInfo
		{
			public FCAdsInfo.EAdState state;

			public int limit;

			public AdInfo(FCAdsInfo.EAdState state, int limit)
			{
				this.state = state;
				this.limit = limit;
			}
		}

		public enum EAdState
		{
			unavailable,
			available,
			showing,
			showed,
			confirmed
		}

		private Dictionary<string, FCAdsInfo.AdInfo> mAdsState;

		public FCAdsInfo()
		{
			Init();
		}

		private void Init()
		{
			mAdsState = new Dictionary<string, FCAdsInfo.AdInfo>();
		}

		public bool IsAdAvaible(string type)
		{
			FCAdsInfo.AdInfo value;
			if (mAdsState.TryGetValue(type, out value))
			{
				// Only the available state counts; showing, showed and confirmed all return false.
				return value.state == FCAdsInfo.EAdState.available;
			}
			return false;
		}

		public int GetAdLimit(string type)
		{
			FCAdsInfo.AdInfo value;
			if (mAdsState.TryGetValue(type, out value))
			{
				return value.limit;
			}
			return 0;
		}

		public void Parse(JSONNode userData)
		{
			JSONClass jSONClass = userData.AsObject;
			// Cleared before the null check, so input that is not a JSON object leaves no ad types
			// at all.
			mAdsState.Clear();
			if (jSONClass != null)
			{
				foreach (KeyValuePair<string, JSONNode> item in jSONClass)
				{
					JSONNode value = item.Value;
					FCAdsInfo.EAdState eAdState = FCAdsInfo.EAdState.unavailable;
					StringUtils.TryParseEnum<FCAdsInfo.EAdState>((string)value["status"], out eAdState);
					FCAdsInfo.AdInfo value2 = new FCAdsInfo.AdInfo(eAdState, value["limit"].AsInt);
					mAdsState[item.Key] = value2;
				}
			}
		}

		public void Reset()
		{
			mAdsState.Clear();
		}
	}
}
