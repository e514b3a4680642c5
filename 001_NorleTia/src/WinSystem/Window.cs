namespace NorleTia.WinSystem
{
    using UnityEngine;

    /// <summary>
    /// An open window; the manager makes it for its info, which is set before Awake.
    /// </summary>
    public class Window : MonoBehaviour
    {
        public WindowInfo info { get; internal set; }

        /// <summary>
        /// Closing a window that is no longer open does nothing.
        /// </summary>
        public void Close()
        {
            WinManager.instance.Close(this);
        }
    }

    public class Window<TInfo> : Window where TInfo : WindowInfo
    {
        public new TInfo info => (TInfo)base.info;

        public static void Show(TInfo info)
        {
            WinManager.instance.ShowWindow(info);
        }
    }
}
