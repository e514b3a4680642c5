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
            this.arena = arena;
            this.catalog = catalog;
            this.newColors = newColors;
            this.arenaUnits = arenaUnits;
            this.communicator = communicator;
            this.eventId = eventId;
        }

        public IArena arena { get; }
        public ICatalog catalog { get; }
        public Colors[] newColors { get; }
        public IUnitInfo[] arenaUnits { get; }
        public ICommunicator communicator { get; }
        public int eventId { get; }
    }

    /// <summary>
    /// A label for the arena's title, for each of its new colours and for each of its units, and the Ok button.
    /// </summary>
    public class NewArenaWindow : Window<NewArenaWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Label(transform, Locale.GetText(info.arena.title));
            foreach (var color in info.newColors)
            {
                WindowParts.Label(transform, color.ToString());
            }
            foreach (var unit in info.arenaUnits)
            {
                WindowParts.Label(transform, Locale.GetText(unit.title));
            }
            WindowParts.Button(transform, "ok", Ok);
        }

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
