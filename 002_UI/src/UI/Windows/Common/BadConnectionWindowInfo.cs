using NorleTia.WinSystem;
using Networking;
using UI.Windows.Match3;

namespace UI.Windows.Common
{
    /// <summary>
    /// The non-blocking warning shown while the connection is poor.
    /// </summary>
    public class BadConnectionWindowInfo : WindowInfo
    {
        public BadConnectionWindowInfo(PingService pingService) : base((M3WindowType)EWindowType.BadConnection)
        {
        }
    }
}
