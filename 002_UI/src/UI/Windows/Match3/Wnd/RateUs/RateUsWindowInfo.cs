using Model;
using Model.Impl.EventSystemEvents;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.RateUs
{
    /// <summary>
    /// The rate/like prompt of a pending RateUsEvent; answering acknowledges event eventId.
    /// </summary>
    public class RateUsWindowInfo : WindowInfo<RateUsWindow>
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

    /// <summary>
    /// The prompt for its type (ET_LIKE or ET_RATE), with a yes and a no button.
    /// </summary>
    public class RateUsWindow : Window<RateUsWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Label(transform, Locale.GetText("ET_" + info.type.ToString().ToUpperInvariant()));
            WindowParts.Button(transform, "yes", () => Answer(true));
            WindowParts.Button(transform, "no", () => Answer(false));
        }

        /// <summary>
        /// The player's answer to the prompt acknowledges the event.
        /// </summary>
        public void Answer(bool accepted)
        {
            info.communicator.Send("user.rateUs", new {id = info.eventId, accepted});
            Close();
        }
    }
}
