using Model;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.InGameMenu
{
    public class InGameMenuWindowInfo : WindowInfo<InGameMenuWindow>
    {
        public InGameMenuWindowInfo(IGameModel model) : base((M3WindowType)EWindowType.InGameMenu)
        {
        }
    }

    /// <summary>
    /// The lobby's options menu.
    /// </summary>
    public class InGameMenuWindow : Window<InGameMenuWindowInfo>
    {
    }
}
