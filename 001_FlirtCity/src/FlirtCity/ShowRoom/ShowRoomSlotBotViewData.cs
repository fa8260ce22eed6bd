/*
 * Inspector-set scene references shared by the opened and closed bot views: drawer, buttons, width
 * tweener, slot container and stats grid.
 */
using FlirtCity.ShopNS;
using ItemsTrySystem;
using Slots;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotBotViewData : MonoBehaviour
	{
		public ShowRoomSlotStatsView statsView;
		public ShowRoomUserBotDrawer botDrawer;
		public GameObject buyAllButton;
		public GameObject leftArrow;
		public TweenWidth widthTweener;
		public ShowRoomSlotContainer slotContainer;
		public UIGrid paramsGrid;
		public ItemDialogParam paramPrefab;

	}

}
