namespace NorleTia.WinSystem
{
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
    /// What a window is opened with; it names the window by its type.
    /// </summary>
    public abstract class WindowInfo
    {
        protected WindowInfo(WindowType windowType)
        {
            this.windowType = windowType;
        }

        public WindowType windowType { get; }
    }
}
