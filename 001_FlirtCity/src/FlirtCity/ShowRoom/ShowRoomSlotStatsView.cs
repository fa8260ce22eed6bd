/*
 * Empty component placed as the stats holder in slot views.
 */
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotStatsView : MonoBehaviour
	{
	}
}
