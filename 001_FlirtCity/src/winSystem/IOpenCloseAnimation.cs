/*
 * Show and Close run opening or closing animations, each taking an onComplete callback.
 */
using System;

namespace winSystem
{
	public interface IOpenCloseAnimation
	{
		void Show(Action onComplete);
		void Close(Action onComplete);
	}
}
