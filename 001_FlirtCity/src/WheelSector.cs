/*
 * Groups the slot views of one wheel sector in a public array.
 */
using UnityEngine;

public class WheelSector : MonoBehaviour
{
	public WheelOfFortuneSlot[] Slots;
}
