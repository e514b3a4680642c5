using System;
using UnityEngine;

namespace UI.Windows
{
    /// <summary>
    /// The persistent host of the game's windows.
    /// </summary>
    public class WindowManager : MonoBehaviour
    {
        /// <summary>
        /// Closes and resets every open window, so none survives a game restart.
        /// </summary>
        public void Restart()
        {
            throw new NotImplementedException("windows");
        }
    }

    /// <summary>
    /// Blurs what is behind open windows.
    /// </summary>
    public class WindowBackBlur : MonoBehaviour
    {
        public void Init()
        {
            throw new NotImplementedException("windows");
        }
    }

    /// <summary>
    /// Dims the screen behind open windows.
    /// </summary>
    public class WindowBlackout : MonoBehaviour
    {
        public void Init()
        {
            throw new NotImplementedException("windows");
        }
    }
}
