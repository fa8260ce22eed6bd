using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The wheel of fortune: its sectors (each a prize, from "getWheelContent" or the "DailyBonusWheel"
/// event) and the sector the last spin won (-1 before a spin, from "getWheelWinBonusId" or the event).
/// </summary>
public class WheelData : Singleton<WheelData>, IDataContainer
{
	public class Slot
	{
		public UserResource value;
	}

	private List<Slot> mSlots = new List<Slot>();

	public int winIndex { get; private set; }

	public WheelData()
	{
		winIndex = -1;
		SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getWheelContent, json => ParseContent(json["body"]));
	}

	/// <summary>
	/// A sector past the parsed ones is an empty prize (of no type, so the sector shows nothing).
	/// </summary>
	public Slot GetSlotData(int index)
	{
		if (index < 0 || index >= mSlots.Count)
		{
			Slot empty = new Slot();
			empty.value = new UserResource(UserResource.EType.Undefined, string.Empty);
			return empty;
		}
		return mSlots[index];
	}

	/// <summary>
	/// [ { "type": "silver" | "gold" | "tickets" | "item" | "wheel_spins" | "jackpot", "value": "100" }, ... ].
	/// </summary>
	public void ParseContent(JSONNode json)
	{
		mSlots.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			string type = json[i]["type"].Value;
			Slot slot = new Slot();
			slot.value = new UserResource(type == "jackpot" ? UserResource.EType.Jackpot : UserResource.FindType(type), json[i]["value"].Value);
			mSlots.Add(slot);
		}
		winIndex = -1;
	}

	public void OnGetWinSector(int sector)
	{
		winIndex = sector;
	}

	/// <summary>
	/// The daily bonus wheel won: its sectors and sector, shown in the wheel's daily-bonus mode.
	/// </summary>
	public void DailyBonus(JSONNode wheel, int winSector)
	{
		ParseContent(wheel);
		OnGetWinSector(winSector);
		winSystem.WinHelper.ShowWheelOfFortune(true);
	}

	public void Reset()
	{
		mSlots.Clear();
		winIndex = -1;
	}
}
