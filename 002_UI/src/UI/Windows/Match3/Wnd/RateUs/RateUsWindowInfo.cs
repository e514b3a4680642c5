using Model;
using Model.Impl.EventSystemEvents;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.RateUs
{
    /// <summary>
    /// The rate/like prompt of a pending RateUsEvent; answering acknowledges event eventId.
    /// </summary>
    public class RateUsWindowInfo : WindowInfo
    {
        public RateUsWindowInfo(ICommunicator communicator, int eventId, RateUsEvent.Action type, int stage)
            : base((M3WindowType)EWindowType.RateUs)
        {
            this.communicator = communicator;
            this.eventId = eventId;
            this.type = type;
            this.stage = stage;
        }

        public ICommunicator communicator { get; }
        public int eventId { get; }
        public RateUsEvent.Action type { get; }
        public int stage { get; }
    }
}
