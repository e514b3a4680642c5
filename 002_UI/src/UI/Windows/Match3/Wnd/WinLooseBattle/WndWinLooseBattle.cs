using System;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
    /// <summary>
    /// The look of a chest; None means no chest.
    /// </summary>
    public enum ChestVisualTypes
    {
        None,
    }

    public class WinLooseBattleInfo
    {
        public bool IsVictory;
        public int CupsEarned;
        public ChestVisualTypes ChestVisualType;
        public bool IsChestSlotsNotAvailable;
        public int ExpEarned;
        public string chestTitle;
        public int cupsCurrentArena;
        public int Cups;
        public string NextArenaName;
        public string CurrentArenaName;
        public int CupsNeededToNextArena;
        public float CupsProgressBar;
        public bool IsLastArena;
    }

    /// <summary>
    /// The battle result; pressing Get runs onGetPressed and closes the window.
    /// </summary>
    public class WndWinLooseBattle : MonoBehaviour
    {
        public static void Show(WinLooseBattleInfo info, Action onGetPressed)
        {
            throw new NotImplementedException("windows");
        }
    }
}
