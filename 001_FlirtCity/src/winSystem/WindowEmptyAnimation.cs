using UnityEngine;
using System;

namespace winSystem
{
    /// <summary>
    /// Dummy animation for simple windows, that do not need any open/close animation
    /// </summary>
    public class WindowEmptyAnimation : BaseWindowAnimation
    {
        /// <summary>
        /// Completes synchronously, so OnShowAnimFinished runs within the Show call.
        /// </summary>
        public override void Show(Action onComplete)
        {
            SaveCalls.Call(onComplete);
        }

        public override void Close(Action onComplete)
        {
            SaveCalls.Call(onComplete);
        }
    }
}
