namespace NorleTia.WinSystem
{
    using UnityEngine;

    /// <summary>
    /// The manager's key for a kind of window; two keys with the same value are equal.
    /// </summary>
    public class WindowType
    {
        public WindowType(int value)
        {
            this.value = value;
        }

        public int value { get; }

        public override bool Equals(object obj)
        {
            return obj is WindowType other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }

    /// <summary>
    /// What a window is opened with; it names the window by its type. Its window is a plain Window.
    /// </summary>
    public abstract class WindowInfo
    {
        protected WindowInfo(WindowType windowType)
        {
            this.windowType = windowType;
        }

        public WindowType windowType { get; }

        /// <summary>
        /// False lets a second window of this type open over the first; by default it is ignored.
        /// </summary>
        public virtual bool unique => true;

        internal virtual Window AddWindow(GameObject host)
        {
            return host.AddComponent<Window>();
        }
    }

    /// <summary>
    /// An info whose window is a TWindow.
    /// </summary>
    public class WindowInfo<TWindow> : WindowInfo where TWindow : Window
    {
        public WindowInfo(WindowType windowType) : base(windowType)
        {
        }

        internal override Window AddWindow(GameObject host)
        {
            return host.AddComponent<TWindow>();
        }
    }
}
