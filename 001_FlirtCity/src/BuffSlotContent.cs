using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Content of a stat buff: its parameters, and the main stat it raises as its column type.
/// </summary>
public class BuffSlotContent : BaseBuffSlotContent
{
	public BuffParameter parameterPrefab;
	public UIGrid paramsGrid;

	List<BuffParameter> mParams = new List<BuffParameter>();

	/// <summary>
	/// The first main stat with a bonus; Strength when none has one.
	/// </summary>
	public StatType.EMain type { get; private set; }

	public override void Init(Consumable data, Transform animContentParent, BuffSlot.E_State a_state)
	{
		base.Init(data, animContentParent, a_state);

		type = StatType.EMain.Strength;
		for (int i = 0; i < StatType.COUNT; i++)
		{
			if (BuffParameter.HasValue(data.stats[i]))
			{
				type = (StatType.EMain)i;
				break;
			}
		}

		if (paramsGrid == null || parameterPrefab == null)
			return;

		int count = data.GetStatsCount();
		if (data.duration > 0)
			count++;
		while (mParams.Count < count)
			mParams.Add(paramsGrid.gameObject.AddChild(parameterPrefab));
		BuffParameter.UpdateParams(mParams, data.stats, data.duration);
		paramsGrid.Reposition();
	}
}
