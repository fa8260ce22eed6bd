using UnityEngine;

namespace winSystem 
{
    /// <summary>
    /// Base class for managing project windows.
    /// </summary>
    public abstract class BaseWindowToRegister : MonoBehaviour
    {
        /// <summary>
        /// Returns the window this registers.
        /// </summary>
        public abstract BaseWindow GetWindowInstance();
        public abstract BaseWindow.EType windowType { get; }
    }
}
