/*
 * Groups the RoomSlot components of one room type, passes the shared init parameters to each slot,
 * and answers queries across them: the first slot with a finished craft, the slot for a slot type,
 * and design-bonus totals. A tap outside the slots is forwarded through OnRoomViewClick.
 */
using UnityEngine;
using House.Shop;
using System;
using System.Collections.Generic;

namespace House
{
	public class Room : MonoBehaviour 
	{
		public PlayerRoom.E_RoomTypes roomType;
		public RoomSlot[] slots;

		public event System.Action OnRoomViewClick;

		public void Init(RoomsInitParams initParams, CraftPresenter craftPresenter)
		{
			foreach (var s in slots)
			{
				s.Init(initParams, craftPresenter);
			}
		}

		/// <summary>
		/// Returns the object name of the first slot whose craft is ready, or an empty string; the
		/// caller uses this name to find the child to scroll the camera to.
		/// </summary>
		public string GetCraftMachineName()
		{
			string result = string.Empty;

			foreach (var s in slots)
			{
				if (s.isCraftReady)
				{
					result = s.gameObject.name;
					break;
				}
			}

			return result;
		}

		public RoomSlot GetRoomSlot(PlayerRoom.E_RoomSlots type)
		{
			foreach (var s in slots)
			{
				if (s.roomSlotType == type)
				{
					return s;
				}
			}

			// Null when no slot has this type.
			return null;
		}

		public void TapOutsideSlots()
		{
			SaveCalls.Call(OnRoomViewClick);
		}

		/// <summary>
		/// Key sums design values that parse as integers; Value sums the digits extracted from
		/// values containing "%". For "5", "10%" and "" the result is (5, 10); an empty value
		/// matches neither case and is skipped.
		/// </summary>
		public KeyValuePair<int, int> GetCurrentBonusValue()
		{
			int summ = 0;
			int percents = 0;
			int parseValue;

			for (int i = 0; i < slots.Length; i++)
			{
				string itemDesign = slots[i].GetDesignValue();
				if (int.TryParse(itemDesign, out parseValue))
				{
					summ += parseValue;
				}
				else if (itemDesign.Contains("%"))
				{
					int.TryParse(StringUtils.ExtractNumbersChars(itemDesign), out parseValue);
					percents += parseValue;
				}
			}

			return new KeyValuePair<int, int>(summ, percents);
		}
	}
}
