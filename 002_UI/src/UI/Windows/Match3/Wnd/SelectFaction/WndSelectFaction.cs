/*
 * Offers one button per unit id, each labelled with that unit's localized catalog title; pressing
 * one hands its id to onUnitSelected and then closes the window.
 */
using System;
using Main;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.SelectFaction
{
    public class WndSelectFactioninfo : WindowInfo<WndSelectFaction>
    {
        public WndSelectFactioninfo(Action<int> onUnitSelected, int[] unitIds) : base((M3WindowType)EWindowType.SelectFaction)
        {
            this.onUnitSelected = onUnitSelected;
            this.unitIds = unitIds;
        }

        public Action<int> onUnitSelected { get; }
        public int[] unitIds { get; }
    }

    /// <summary>
    /// The tutorial prize: the player picks one of unitIds, each a button titled with its unit.
    /// </summary>
    public class WndSelectFaction : Window<WndSelectFactioninfo>
    {
        private void Awake()
        {
            foreach (var unitId in info.unitIds)
            {
                // The button is named by its unit id, and the lambda captures the foreach
                // variable, which is fresh on each pass, so each button reports its own id.
                var button = WindowParts.Button(transform, unitId.ToString(), () => Select(unitId));
                WindowParts.Label(button.transform, Locale.GetText(Game.GetModel().catalog.GetUnitById(unitId).title));
            }
        }

        public void Select(int unitId)
        {
            info.onUnitSelected.Fire(unitId);
            Close();
        }
    }
}
