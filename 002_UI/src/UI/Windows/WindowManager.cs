using NorleTia.WinSystem;
using UnityEngine;

namespace UI.Windows
{
    /// <summary>
    /// The persistent host of the game's windows: new windows open under it.
    /// </summary>
    public class WindowManager : MonoBehaviour
    {
        private void Awake()
        {
            WinManager.instance.root = transform;
        }

        /// <summary>
        /// Closes and resets every open window, so none survives a game restart.
        /// </summary>
        public void Restart()
        {
            var windows = WinManager.instance.windows;
            while (windows.Count > 0)
            {
                windows[windows.Count - 1].Close();
            }
        }
    }

    /// <summary>
    /// Shown while a window is open, behind it.
    /// </summary>
    public class WindowBackdrop : MonoBehaviour
    {
        public void Init()
        {
            WinManager.instance.OnWindowOpened += Refresh;
            WinManager.instance.OnWindowClosed += Refresh;
            Refresh(null);
        }

        private void Refresh(WindowInfo info)
        {
            gameObject.SetActive(WinManager.instance.GetActiveWindow() != null);
        }
    }

    /// <summary>
    /// Blurs what is behind open windows.
    /// </summary>
    public class WindowBackBlur : WindowBackdrop
    {
    }

    /// <summary>
    /// Dims the screen behind open windows.
    /// </summary>
    public class WindowBlackout : WindowBackdrop
    {
    }
}
