/*
 * Once the friend help attempt succeeds, every slot waits; a gift error terminates the last
 * clicked slot.
 */
using UnityEngine;

public class HelpButtonsController : BaseHelpButtonsController
{
	override protected void OnButtonClick(int a_helpIndex)
	{
		base.OnButtonClick(a_helpIndex);

		if (_logicController.TryToHelpFriend(_friend, a_helpIndex))
		{
			for (int i = 0; i < _slots.Count; i ++)
			{
				_slots[i].SetWaitState();
			}
		}
	}
	
	override protected void OnGiftSentError()
	{
		// _lastClickIndex is treated as 1-based here.
		_slots[_lastClickIndex-1].Terminate();
	}
}
