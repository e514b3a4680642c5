using System;
using Model;
using User;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.CardCraft
{
    /// <summary>
    /// Card details and crafting; from battle it shows battleUnit and has no deck info.
    /// </summary>
    public class WndCardCraftInfo
    {
        public int unitId;
        public UserCollectionInfo userCollectionInfo;
        public UserDeckInfo userDeckInfo;
        public Action onCraftComplete;
        public IUnit battleUnit;
    }

    public class WndCardCraft : MonoBehaviour
    {
        public static void Show(WndCardCraftInfo info)
        {
            throw new NotImplementedException("windows");
        }
    }
}
