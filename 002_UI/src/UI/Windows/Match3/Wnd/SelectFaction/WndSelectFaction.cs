using System;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.SelectFaction
{
    public class WndSelectFactioninfo
    {
        public WndSelectFactioninfo(Action<int> onUnitSelected, int[] unitIds)
        {
            this.onUnitSelected = onUnitSelected;
            this.unitIds = unitIds;
        }

        public Action<int> onUnitSelected { get; }
        public int[] unitIds { get; }
    }

    /// <summary>
    /// The tutorial prize: the player picks one of unitIds.
    /// </summary>
    public class WndSelectFaction : MonoBehaviour
    {
        public static void Show(WndSelectFactioninfo info)
        {
            throw new NotImplementedException("windows");
        }
    }
}
