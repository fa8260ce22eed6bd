/*
 * Pack item that also carries a duration, an energy speed-up string and a golden flag, read from
 * JSON after the base fields.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class Consumable : PackItem
{
	public int duration = 0;
	public string energySpeedUp = string.Empty;
	public bool golden;

	public bool IsFit(Item.E_ItemType neededType, bool needPack = false)
	{
		if(type != neededType)
			return false;
		return IsFit(needPack);
	}

	public override void ParseData(JSONNode data)
	{
		base.ParseData(data);
		duration = data["duration"].AsInt;
		energySpeedUp = (string)data["energySpeedUp"];
		resourse.icon = (string)data["resourse"];
		// golden is true only when promo equals 1.
		golden = data["promo"].AsInt == 1;
	}
};
