/*
 * Implementations must call onComplete, as BaseWindow finishes show and close only through it.
 */
using UnityEngine;

namespace winSystem
{
	public  abstract class BaseWindowAnimation: MonoBehaviour, IOpenCloseAnimation
	{

		public abstract void Show(System.Action onComplete);
		public abstract void Close(System.Action onComplete);
		
	}
}
