/*
 * Grid slots container subclass that adds no behaviour of its own.
 */
using UnityEngine;

public class ClothShopSloseWindowSlotsContainer : OneGridSlotsContainer
{
}
