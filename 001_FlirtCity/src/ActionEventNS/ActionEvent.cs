/*
 * Base for action events: subclasses supply the type, the time and sales checks, Update passes
 * GetTime() to OnUpdate listeners, and Parse reads the displayAlways flag.
 */
using SimpleJSON;
using System;

namespace ActionEventNS
{
	public abstract class ActionEvent
	{
		public enum E_Type
		{
			OnePlusOne,
			SpecialOffer,
			ItemPacks,
			OurGamesAds
		}

		public bool displayAlways { get; private set; }

		public abstract E_Type id { get; }
		public virtual bool canShow
		{
			get { return true; }
		}

		public ActionEvent()
		{
			// Reset is virtual, so a subclass override runs here before the subclass constructor
			// body.
			Reset();
		}

		public void Update()
		{
			SaveCalls.Call(OnUpdate, GetTime());
		}

		public abstract bool HasSales(UserResource.EType type);
		public event Action<int> OnUpdate;
		public abstract int GetTime();

		public virtual void OnActionShowed() { }

		public virtual void Parse(JSONNode data)
		{
			JSONNode val;
			// When params has no displayAlways entry, the current value is kept.
			if (JsonUtils.TryGetValue(data["params"], "displayAlways", out val))
			{
				displayAlways = val.AsBool;
			}
		}

		protected virtual void Reset()
		{
			displayAlways = false;
		}
	}
}
