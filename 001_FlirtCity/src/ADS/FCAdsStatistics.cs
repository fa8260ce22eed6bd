/*
 * Sends ad statistics: an ad_offer or ad_unavailable event for a zone is wrapped in an SEvent,
 * turned into JSON with "event" and "zoneID" fields and tracked under the single name ad_event
 * through StatisticsEvent. The constructor and Reset keep no state.
 */
using Statistics;
using SimpleJSON;
using Debug = UnityEngine.Debug;

namespace ADS
{
	public class FCAdsStatistics
	{
		#region Static fields

		/// <summary>
		/// Outer event name shared by both kinds; the kind itself travels inside the JSON payload.
		/// </summary>
		private const string EVENT_NAME = "ad_event";
		private const string AD_OFFER_EVENT = "ad_offer";
		private const string AD_UNAVAILABE_EVENT = "ad_unavailable";
		
		#endregion
		
		#region Constructor
		
		public FCAdsStatistics()
		{

		}
		
		#endregion
		
		#region Instance methods
		
		public void Reset()
		{

		}
		
		public void ADOfferEvent(string zoneID)
		{
				AddEvent(AD_OFFER_EVENT, zoneID);
		}

		public void ADUnavailableEvent(string zoneID)
		{
				AddEvent(AD_UNAVAILABE_EVENT, zoneID);
		}

		private void AddEvent(string eventName, string zoneID)
		{
			SEvent newEvent = new SEvent(eventName, zoneID);
			SendEvent(newEvent);
		}

		private void SendEvent(SEvent e)
		{
			StatisticsEvent.TrackEvent(EVENT_NAME, e.ToJSON());
		}
		#endregion

		#region Nested classes

		/// <summary>
		/// Value pair of event kind and zone id; two SEvents are equal when both strings match.
		/// </summary>
		private struct SEvent
		{
	        public string Event;
	        public string ZoneID;

	        public SEvent(string eventName, string zoneID)
	        {
	            this.Event = eventName;
	            this.ZoneID = zoneID;
	        }

	        public JSONNode ToJSON()
	        {
	            JSONClass data = new JSONClass();
				data.Add("event", Event);
				data.Add("zoneID", ZoneID);
	            return data;
	        }

	        public override bool Equals(object obj)
	        {
	            SEvent other = (SEvent)obj;
	            return this.Event == other.Event && this.ZoneID == other.ZoneID;
	        }

	        public override int GetHashCode()
	        {
	            // Combines both string hashes with XOR, matching Equals, which compares the same
	            // two fields.
	            return Event.GetHashCode() ^ ZoneID.GetHashCode();
	        }

	        public override string ToString()
	        {
	            return string.Format("[SEvent] event: {0} zoneID: {1}", Event, ZoneID);
	        }
		}
		#endregion
	}
}
