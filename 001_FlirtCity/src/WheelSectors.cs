/*
 * Owns the wheel's slot views and their layout. EditorUpdate builds SectorNum slot copies fanned
 * out evenly. At run time UpdateSectors binds each child slot to WheelData by index, and Update
 * dims every slot but the winning one whenever sectorsShading changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WheelSectors : MonoBehaviour
{
	//=================================================================
	public WheelOfFortuneSlot   SectorPrefab;
	public int                  SectorNum;
    public WOFSlotFXManager     slotFxManager;


    //=================================================================
	private List<WheelOfFortuneSlot> m_Sectors;
	private float               m_AngleStep;
    private Transform mTransf;
    public float sectorsShading = 1f;
    private float sectorsOldShading = 1f;

    private void FillSlots()
    {
        mTransf = transform;
        m_Sectors = new List<WheelOfFortuneSlot>();
        foreach (Transform obj in mTransf)
        {
            var slot = obj.GetComponent<WheelOfFortuneSlot>();
            m_Sectors.Add(slot);
        }
        // The step comes from SectorNum, not from the number of children.
        m_AngleStep = 360.0f/SectorNum;
    }

    public void UpdateSectors()
	{
	    if (m_Sectors == null)
	    {
	        FillSlots();
	    }
		for (int i = 0; i < m_Sectors.Count; ++i)
		{
			m_Sectors[i].Show(Singleton<WheelData>.instance.GetSlotData(i));
		}
        sectorsShading = 1f;
    }

	public float GetRandomDeviation()
	{
		// The allowed landing spread is one sector width, e.g. 45 for 8 sectors.
		return m_AngleStep * 1.0f;
	}

	public float GetSlotAngle(int index)
	{
		int wheelSector = index;
		float angle =  m_AngleStep * wheelSector;

		// Slot i sits at +step*i, so turning the wheel by the negative brings it to slot 0's
		// place: with 8 sectors, index 3 gives -135.
		return -angle;
	}

    public void StartAnimation()
    {
        // A winIndex of -1 or below plays no effect.
        if (Singleton<WheelData>.instance.winIndex > -1)
        {
            slotFxManager.PlaySelectAnim();
        }
    }

    private void Update()
    {
        if (sectorsShading != sectorsOldShading)
        {
            for (int i = 0; i < m_Sectors.Count; i++)
            {
                // The winning slot keeps full brightness while the rest dim.
                if (Singleton<WheelData>.instance.winIndex == i)
                {
                    continue;
                }
                m_Sectors[i].UpdateShading(sectorsShading);
            }
            sectorsOldShading = sectorsShading;
        }
    }

    [ContextMenu("RecreateSlots")]
	protected void EditorUpdate()
	{
        m_Sectors = new List<WheelOfFortuneSlot>();
		GameObjectUtils.ClearChildren(transform);
		if (SectorNum <= 0)
		{
			return;
		}
		while (m_Sectors.Count < SectorNum)
		{
			var slot = Instantiate(SectorPrefab);
			slot.transform.parent = transform;
			slot.transform.localPosition = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			m_Sectors.Add(slot);
		}
		
		m_AngleStep = 360.0f/SectorNum;
		for (int i = 0; i < SectorNum; ++i)
		{
			// Fans the slots out evenly, 45 degrees apart for 8 sectors.
			m_Sectors[i].transform.localRotation = Quaternion.Euler(0f, 0f, m_AngleStep*i);
		}
	}
}
