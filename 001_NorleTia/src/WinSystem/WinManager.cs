namespace NorleTia.WinSystem
{
    using System;

    /// <summary>
    /// Opens the window that matches an info, keeps track of the open windows and closes them by type.
    /// </summary>
    public class WinManager : Singleton<WinManager>
    {
        public void ShowWindow(WindowInfo info)
        {
            throw new NotImplementedException("windows");
        }

        /// <summary>
        /// Closing a type that is not open does nothing.
        /// </summary>
        public void CloseWindow(WindowType type)
        {
            throw new NotImplementedException("windows");
        }

        public bool IsWindowOpened(WindowType type)
        {
            throw new NotImplementedException("windows");
        }

        /// <summary>
        /// The top open window's info, or null when no window is open.
        /// </summary>
        public WindowInfo GetActiveWindow()
        {
            throw new NotImplementedException("windows");
        }
    }
}
