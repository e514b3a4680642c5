using Model;
using Model.Profile;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    /// <summary>
    /// The arenas overview: the catalog's arenas against the player's cups and arena.
    /// </summary>
    public class ArenasWindowInfo : WindowInfo<ArenasWindow>
    {
        public ArenasWindowInfo(ICatalog catalog, IUserProfile profile) : base((M3WindowType)EWindowType.ArenasInfo)
        {
            this.catalog = catalog;
            this.profile = profile;
        }

        public ICatalog catalog { get; }
        public IUserProfile profile { get; }
    }

    /// <summary>
    /// A label for each arena with its title and the cups it takes; the player's arena has its current mark on.
    /// </summary>
    public class ArenasWindow : Window<ArenasWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            foreach (var arena in info.catalog.arenas)
            {
                var label = WindowParts.Label(transform, Locale.GetText(arena.title) + " " + arena.cups);
                WindowParts.Child(label.transform, "current").SetActive(arena.id == info.profile.arenaId);
            }
        }
    }
}
