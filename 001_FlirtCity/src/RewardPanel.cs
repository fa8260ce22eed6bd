using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of reward slots, one per resource: resources show their icon and amount, items their
/// shop icon.
/// </summary>
public class RewardPanel : MonoBehaviour
{
	public UIGrid grid;
	public QuestRewardSlot slotPrefab;

	public void ShowData(IList<UserResource> rewards)
	{
		GameObject container = grid != null ? grid.gameObject : gameObject;
		GameObjectUtils.ClearChildren(container);

		for (int i = 0; i < rewards.Count; i++)
		{
			UserResource reward = rewards[i];
			QuestRewardSlot slot = GameObjectUtils.AddChild<QuestRewardSlot>(container, slotPrefab, true, true);
			if (reward.type == UserResource.EType.Item)
			{
				slot.SetData(string.Empty, reward.value);
			}
			else
			{
				slot.SetData(reward.value, reward.iconName);
			}
			slot.SetLast(i == rewards.Count - 1);
		}

		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
