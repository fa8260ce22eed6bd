/*
 * Finds a free slot in the storage window's active bank tab. CanStart runs the same lookup, so the
 * step starts only when a widget exists.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHFreeBankSlot : QHCustomWidgetTap
	{
		public QHFreeBankSlot()
		{
		}
		
		public override GameObject GetWidget()
		{
			// Returns null unless the active tab is a bank tab.
			BankTab tab = winSystem.StorageWindow.instance.tabsLogic.activeTab as BankTab;
			if ( tab == null )
				return null;
			Bank.View.BankSlot slot = tab.FindFreeSlot();
			if ( slot == null )
				return null;
			return slot.GetWidgetToSelect();
		}
		
		public override bool CanStart()
		{
			return GetWidget() != null;
		}
	}
}
