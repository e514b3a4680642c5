using Model;
using Model.Profile;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    /// <summary>
    /// The arenas overview: the catalog's arenas against the player's cups and arena.
    /// </summary>
    public class ArenasWindowInfo : WindowInfo
    {
        public ArenasWindowInfo(ICatalog catalog, IUserProfile profile) : base((M3WindowType)EWindowType.ArenasInfo)
        {
        }
    }
}
