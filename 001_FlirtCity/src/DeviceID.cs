using System;
using UnityEngine;

/// <summary>
/// The id the server keys push notifications by. This build has no push service, so the id is the
/// device's own identifier and is known at once; onLoadComplete is for a source that answers
/// later.
/// </summary>
public class DeviceID
{
	public DeviceID()
	{
		id = SystemInfo.deviceUniqueIdentifier;
		loaded = true;
	}

	public string id { get; private set; }

	public bool loaded { get; private set; }

	public event Action onLoadComplete;
}
