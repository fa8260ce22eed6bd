/*
 * Shows one active buff as an icon, a remaining-time label and a stack count, plus a hint that
 * each ShowHint call toggles on or off. SetData must run before UpdateTime or ShowHint, because
 * both read the buff and the item that it stores.
 */
using HintSystem;
using System;
using UnityEngine;

public class BuffPanelSlot : MonoBehaviour
{
    public UILabel timeLable;
    public UILabel ammoLabel;
    public GameObject iconHolder;

    public GameObject iconPrefab;

    public AnimatedHint hintPrefab;
    public GameObject hintContainer;

    private Vector3 iconScale = new Vector3(140,140,1);

    private AnimatedHint hintInstance;

    private User.Buff _buff;
    private Consumable _buffItem;
    private int _ammo;

    public void SetData(User.Buff a_buff, int a_ammo)
    {
        _buff = a_buff;
        _ammo = a_ammo;

        // The count label shows only for stacks above one: 3 shows X3, and 1 hides the label.
        ammoLabel.text = "X" + a_ammo;
        ammoLabel.gameObject.SetActive(a_ammo > 1);

        // The buff id is converted to an int to look up the shop consumable that supplies the icon
        // and the hint contents.
        _buffItem = Shop.Instance.GetConsumableById(Convert.ToInt32(_buff.id));

        ItemView.ShowItemIcon(_buffItem, iconHolder, iconPrefab, iconScale);

        UpdateTime();
    }

    /// <summary>
    /// Can be called repeatedly to refresh the text from the buff's current length.
    /// </summary>
    public void UpdateTime()
    {
        timeLable.text =
            Singleton<FCLocalization>.instance.LocalizeTime((int) _buff.length, true);
    }

    public void ShowHint()
    {
        // The hint is created on first use and reused afterwards.
        if (hintInstance == null)
        {
            hintInstance =
                GameObjectUtils.AddChild<AnimatedHint>(hintContainer, hintPrefab);
        }

        if (hintInstance.gameObject.activeSelf)
        {
            hintInstance.Hide();
        }
        else
        {
            hintInstance.Show(new BuffHintInfo(_buffItem, _ammo, 5));
        }
    }
}
