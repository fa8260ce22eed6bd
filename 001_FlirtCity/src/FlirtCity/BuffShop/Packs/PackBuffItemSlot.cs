/*
 * Shows one item of a pack: its icon, an xN count and small parameter widgets built from prefabs
 * under paramsCont. SetData clears the old widgets, picks a builder by consumable type, then
 * repositions the grid. Buffs get two BuffParameter widgets, energetics one, super actions one
 * CheatInfoParams.
 */
using System.Collections.Generic;
using UnityEngine;


namespace FlirtCity.BuffShop.Packs
{

public class PackBuffItemSlot : MonoBehaviour
{
    /// <summary>
    /// Number of parameter widgets created for each buff item; BuffParameter.UpdateParams fills
    /// them from the stats.
    /// </summary>
    const int MAX_BUFF_PARAMS_COUNT = 2;

    public tk2dBaseSprite icon;
    public UILabel countLabel;

    public UIGrid paramsCont;
    public BuffParameter parameterPrefab;
    public CheatInfoParams cheatParameterPrefab;


    public void SetData(Item item, int itemsCount)
    {
        // Removes widgets from an earlier call so a reused slot does not show two sets.
        ClearAll();

        CollectionManager.DrawImage(icon, item.name);
        countLabel.text = "x" + itemsCount;

        var consumable = item as Consumable;
        // Non-consumables keep the icon and count but get no parameters and no grid reposition.
        if (consumable == null)
        {
            Debug.LogError("[PackBuffItemSlot] unpredicted item type: " + item.id);
            return;
        }

        switch (consumable.type)
        {
            case Item.E_ItemType.EIT_BUFFS:
                UpdateAsBuffParams(consumable);
                break;

            case Item.E_ItemType.EIT_ENERGETICS:
                UpdateAsEnergetic(consumable);
                break;

            case Item.E_ItemType.EIT_SUPER_ACTIONS:
                // A failed cast passes null, which UpdateAsSuperAction logs and ignores.
                UpdateAsSuperAction(consumable as SuperAction);
                break;

            // Other types, e.g. EIT_RAW, log an error and leave the grid empty.
            default:
                Debug.LogError("[PackBuffItemSlot] unpredicted item type: " + item.id);
                break;
        }

        paramsCont.Reposition();
    }



    void UpdateAsBuffParams(Consumable item)
    {
        var parent = paramsCont.gameObject;

        // create parameters objects
        var parameters = new List<BuffParameter>();
        for (int i = 0; i < MAX_BUFF_PARAMS_COUNT; ++i)
        {
            var parameter = parent.AddChild(parameterPrefab);

            parameters.Add(parameter);
        }

        // update parameters
        BuffParameter.UpdateParams(parameters, item.stats, item.duration, true);
    }

    void UpdateAsEnergetic(Consumable item)
    {
        var parent = paramsCont.gameObject;
        var parameter = parent.AddChild(parameterPrefab);
        parameter.UpdateAsEnergy(item.stats);
    }

    void UpdateAsSuperAction(SuperAction item)
    {
        if (item == null)
        {
            Debug.LogError("[PackBuffItemSlot] not super action");
            return;
        }
        var parent = paramsCont.gameObject;
        var cheatInfoParams = parent.AddChild(cheatParameterPrefab);
        cheatInfoParams.SetData(item);
    }

    void ClearAll()
    {
        var parent = paramsCont.gameObject;
        parent.ClearChildren();
    }
}

}
