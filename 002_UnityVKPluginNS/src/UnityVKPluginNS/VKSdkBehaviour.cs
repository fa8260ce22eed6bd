using UnityEngine;

namespace UnityVKPluginNS
{
	/// <summary>The scene object the SDK runs its coroutines and components on.</summary>
	public class VKSdkBehaviour : MonoBehaviour
	{
	}
}
