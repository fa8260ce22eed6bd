/*
 * Serializable item subtype that adds no fields or behavior beyond Item.
 */
using UnityEngine;

[System.Serializable]
public class BotEquipbale : Item
{
}
