using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The wheel of fortune: its sectors (each a prize) and the sector the last spin won (-1 before a
/// spin). A paid spin asks the server for the winning sector; the daily bonus wheel comes with its
/// sectors and winner in the "DailyBonusWheel" event.
/// </summary>
public class WheelData : Singleton<WheelData>, IDataContainer
{
	public class Slot
	{
		public UserResource value;
	}

	private List<Slot> mSlots = new List<Slot>();

	public event Action OnContentChanged;
	public event Action<int> OnWinSector;

	public int winIndex { get; private set; }

	public bool isDailyBonus { get; private set; }

	public int slotCount
	{
		get { return mSlots.Count; }
	}

	public WheelData()
	{
		winIndex = -1;
		SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getWheelContent, json => ParseContent(json["body"]));
	}

	/// <summary>
	/// Asks for the paid wheel's sectors; the reply's body is the list ParseContent reads.
	/// </summary>
	public void RequestContent()
	{
		isDailyBonus = false;
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getWheelContent, null);
	}

	/// <summary>
	/// A sector past the parsed ones is an empty prize.
	/// </summary>
	public Slot GetSlotData(int index)
	{
		if (index < 0 || index >= mSlots.Count)
		{
			return new Slot();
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
		SaveCalls.Call(OnContentChanged);
	}

	/// <summary>
	/// A paid spin: the reply names the winning sector.
	/// </summary>
	public void Spin()
	{
		isDailyBonus = false;
		winIndex = -1;
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getWheelWinBonusId, null);
	}

	public void OnGetWinSector(int sector)
	{
		winIndex = sector;
		SaveCalls.Call(OnWinSector, sector);
	}

	public void DailyBonus(JSONNode wheel, int winSector)
	{
		ParseContent(wheel);
		isDailyBonus = true;
		OnGetWinSector(winSector);
	}

	/// <summary>
	/// The prize of the last spin; an empty prize before any spin.
	/// </summary>
	public UserResource GetWinPrize()
	{
		return GetSlotData(winIndex).value.ConvertIntoPrize();
	}

	/// <summary>
	/// Takes the daily bonus wheel's prize; the reply is the updated user.
	/// </summary>
	public void ReceiveDailyBonus()
	{
		if (isDailyBonus && winIndex >= 0)
		{
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveDailyBonusWheel, null);
			isDailyBonus = false;
		}
	}

	public void Reset()
	{
		mSlots.Clear();
		winIndex = -1;
		isDailyBonus = false;
	}
}
