using System;
using User;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.Disenchant
{
    /// <summary>
    /// Disenchanting all surplus cards of a faction, worth excessOfUnitsCost dust.
    /// </summary>
    public class DisenchantWindowInfo
    {
        public DisenchantWindowInfo(int excessOfUnitsCost, UserCollectionInfo collectionInfo)
        {
            this.excessOfUnitsCost = excessOfUnitsCost;
            this.collectionInfo = collectionInfo;
        }

        public int excessOfUnitsCost { get; }
        public UserCollectionInfo collectionInfo { get; }
    }

    public class DisenchantWindow : MonoBehaviour
    {
        public static void Show(DisenchantWindowInfo info)
        {
            throw new NotImplementedException("windows");
        }
    }
}
