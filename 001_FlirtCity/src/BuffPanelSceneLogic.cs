/*
 * Shows the user's active buffs as slots in a grid, merging each run of adjacent buffs with the
 * same id into one slot whose ammo is the run's total. Init picks the big mode, builds the slots
 * and subscribes to the buff manager: OnBuffsChange rebuilds everything through ShowBuffs, while
 * OnBuffsUpdate only refreshes time on the existing slots. SetMode switches between the big and
 * small parameter sets, which set the clip region and the visible slot count for the arrow scroll.
 * OnDestroy removes both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffPanelSceneLogic : MonoBehaviour
{
    public UIGrid buffsContainer;
    public GameObject buffSlotPrefab;
    public UIDraggableCameraNoSpring buffCamera;
    public ContentScrollWithArrows arrowsLogic;
    public UIPanel clippingPanel;
    /// <summary>
    /// Slots from the latest ShowBuffs, in grid order; cleared on every rebuild and walked by
    /// UpdateSlots.
    /// </summary>
    List<BuffPanelSlot> _slots = new List<BuffPanelSlot>();

    [System.Serializable]
    public struct BuffPanelModePaams
    {
        public int visibleSlotsCount;
        public Vector2 panelCenter;
        public Vector2 panelSize;
    }

    public BuffPanelModePaams bigMode;
    public BuffPanelModePaams smallMode;

    /// <summary>
    /// A struct copy of bigMode or smallMode, so changes made later to those fields take effect
    /// only on the next SetMode or Init.
    /// </summary>
    BuffPanelModePaams currentMode;

    public void Init()
    {
        currentMode = bigMode;
        ShowBuffs();
        Singleton<User>.instance.buffManager.OnBuffsUpdate += UpdateSlots;
        Singleton<User>.instance.buffManager.OnBuffsChange += ShowBuffs;

        UpdateView();
    }

    public void ShowBuffs()
    {
        GameObjectUtils.ClearChildren(buffsContainer.gameObject);
        _slots.Clear();
        List<User.Buff> buffs = Singleton<User>.instance.buffManager.GetActiveBuffs();

        // A single buff goes straight into one slot with its own ammo; an empty list skips both
        // branches and leaves the grid empty.
        if (buffs.Count == 1)
        {
            AddSlot(buffs[0], buffs[0].ammo);
        }
        else
        {
            // Only adjacent entries merge. For ids A(2), A(3), B(1), reaching B at i=2 adds slot A
            // with ammo 5 using buffs[1], and i=2 being the last index then adds slot B with ammo
            // 1. The order A, B, A gives three slots.
            string curBuff = string.Empty;
            int curAmmo = 0;
            for (int i = 0; i < buffs.Count; ++i)
            {
                if (buffs[i].id != curBuff)
                {
                    if (i > 0)
                    {
                        AddSlot(buffs[i - 1], curAmmo);
                    }

                    curBuff = buffs[i].id;
                    curAmmo = buffs[i].ammo;
                }
                else
                {
                    curAmmo += buffs[i].ammo;
                }

                // The last index flushes the open run, because no later id change will add it.
                if (i + 1 == buffs.Count)
                {
                    AddSlot(buffs[i], curAmmo);
                }
            }
        }

        buffsContainer.Reposition();
        // Arrows are set up after Reposition with the current mode's visible count.
        arrowsLogic.Init(currentMode.visibleSlotsCount);
    }

    void AddSlot(User.Buff a_buff, int a_ammo)
    {
        GameObject slot = NGUITools.AddChild(buffsContainer.gameObject, buffSlotPrefab);
        slot.name = a_buff.id;
        BuffPanelSlot script = slot.GetComponent<BuffPanelSlot>();
        script.SetData(a_buff, a_ammo);
        _slots.Add(script);
    }

    public void UpdateSlots()
    {
        // Only refreshes time on existing slots; the slot count changes only through ShowBuffs.
        for (int i = 0; i < _slots.Count; ++i)
        {
            _slots[i].UpdateTime();
        }
    }

    public void SetMode(bool useBigMode)
    {
        if (useBigMode)
        {
            currentMode = bigMode;
        }
        else
        {
            currentMode = smallMode;
        }

        UpdateView();
    }

    private void UpdateView()
    {
        // The clip region is center x, center y, width, height, taken from the current mode.
        clippingPanel.baseClipRegion = new Vector4(currentMode.panelCenter.x, currentMode.panelCenter.y,
            currentMode.panelSize.x, currentMode.panelSize.y);

        arrowsLogic.Init(currentMode.visibleSlotsCount);
    }

    void OnDestroy()
    {
        // Must mirror the subscriptions in Init so the buff manager no longer calls into this
        // destroyed component.
        Singleton<User>.instance.buffManager.OnBuffsUpdate -= UpdateSlots;
        Singleton<User>.instance.buffManager.OnBuffsChange -= ShowBuffs;
    }
}
