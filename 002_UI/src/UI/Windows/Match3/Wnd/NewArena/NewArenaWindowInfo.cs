using M3;
using Model;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.NewArena
{
    /// <summary>
    /// Announces a new arena with the field colours it adds and its units; closing acknowledges event eventId.
    /// </summary>
    public class NewArenaWindowInfo : WindowInfo<NewArenaWindow>
    {
        public NewArenaWindowInfo(IArena arena, ICatalog catalog, Colors[] newColors, IUnitInfo[] arenaUnits, ICommunicator communicator, int eventId)
            : base((M3WindowType)EWindowType.NewArena)
        {
            this.communicator = communicator;
            this.eventId = eventId;
        }

        public ICommunicator communicator { get; }
        public int eventId { get; }
    }

    public class NewArenaWindow : Window<NewArenaWindowInfo>
    {
        /// <summary>
        /// The player has seen the arena: the event is acknowledged.
        /// </summary>
        public void Ok()
        {
            info.communicator.Send("user.arena.seen", new {id = info.eventId});
            Close();
        }
    }
}
