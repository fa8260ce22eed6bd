using UnityEngine;

namespace BsUtils
{
	/// <summary>
	/// Scene component that plays or stops a set of legacy animations together.
	/// </summary>
	public class UnityAnimationsGroup : MonoBehaviour
	{
		public Animation[] animations;

		public void PlayAll()
		{
			foreach (Animation anim in animations)
			{
				anim.Play();
			}
		}

		public void StopAll()
		{
			foreach (Animation anim in animations)
			{
				anim.Stop();
			}
		}
	}
}
