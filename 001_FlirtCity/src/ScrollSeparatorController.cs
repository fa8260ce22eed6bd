using UnityEngine;

/// <summary>
/// The separator line between groups of slots in a shop's scroll list; shown only when the list
/// has slots before it.
/// </summary>
public class ScrollSeparatorController : MonoBehaviour
{
	public GameObject separator;
}
