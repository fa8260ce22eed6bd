using UnityEngine;

/// <summary>
/// Internal class with just an empty public constructor and no members.
/// </summary>
internal class VKBeforeInit {
	public VKBeforeInit () { }

}
