/*
 * Shows one cheat's icon and count. A changed cheat or count goes to the animator when there is
 * one; otherwise the label is set at once, for example count 2 gives "x2".
 */
using UnityEngine;

public class PlayerViewPanelCheatSlot : MonoBehaviour 
{
	public Animator animator;
	public tk2dSprite icon;
	public UILabel countLabel;

	private Consumable mCheat;
	private int mCount;

	public void SetData(Consumable cheat, int count)
	{
		bool countChanged = false;
		if(mCheat != cheat || mCount != count)
		{
			countChanged = true;
		}

		mCheat = cheat;
		mCount = count;

		CollectionManager.DrawImage(icon, cheat.name, null, false);
		
		// With an animator, the label is not touched here; only UpdateCount writes it.
		if(countChanged)
		{
			if(animator != null)
			{
				animator.SetInteger("CheatCount", count);
				animator.SetTrigger("PlayAnim");
			}
			else
			{
				UpdateCount();
			}
		}
		else
		{
			UpdateCount();
		}
	}

	public void UpdateCount()
	{
		countLabel.text = "x" + mCount;
	}
}
