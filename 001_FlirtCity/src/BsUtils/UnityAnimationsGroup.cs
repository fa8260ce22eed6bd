using UnityEngine;

namespace BsUtils
{
	/// <summary>
	/// Scene component that plays or stops a set of legacy animations together.
	/// </summary>
	public class UnityAnimationsGroup : MonoBehaviour
	{
		public Animation[] animations;
	}
}
