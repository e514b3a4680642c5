using System;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.SelectFaction
{
    public class WndSelectFactioninfo : WindowInfo<WndSelectFaction>
    {
        public WndSelectFactioninfo(Action<int> onUnitSelected, int[] unitIds) : base((M3WindowType)EWindowType.SelectFaction)
        {
            this.onUnitSelected = onUnitSelected;
        }

        public Action<int> onUnitSelected { get; }
    }

    /// <summary>
    /// The tutorial prize: the player picks one of unitIds.
    /// </summary>
    public class WndSelectFaction : Window<WndSelectFactioninfo>
    {
        public void Select(int unitId)
        {
            info.onUnitSelected.Fire(unitId);
            Close();
        }
    }
}
