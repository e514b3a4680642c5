/*
 * Shows the battle result. Show stores the callback on the info object before opening the window,
 * and the window's one button, get, fires that callback and then closes.
 */
using System;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.WinLooseBattle
{
    /// <summary>
    /// The look of a chest; None means no chest.
    /// </summary>
    public enum ChestVisualTypes
    {
        /// <summary>
        /// None is listed first, so it is the default value of a ChestVisualType field that was
        /// never set.
        /// </summary>
        None,
        Wooden,
        Silver,
        Golden,
    }

    public class WinLooseBattleInfo : WindowInfo<WndWinLooseBattle>
    {
        public WinLooseBattleInfo() : base((M3WindowType)EWindowType.WinLooseBattle)
        {
        }

        public Action onGetPressed;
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
    public class WndWinLooseBattle : Window<WinLooseBattleInfo>
    {
        public static void Show(WinLooseBattleInfo info, Action onGetPressed)
        {
            // This overwrites any onGetPressed already on info, so the callback passed here is the
            // one Get fires.
            info.onGetPressed = onGetPressed;
            WinManager.instance.ShowWindow(info);
        }

        private void Awake()
        {
            WindowParts.Button(transform, "get", Get);
        }

        public void Get()
        {
            // The callback runs while the window is still open, and only then does Close remove
            // it.
            info.onGetPressed.Fire();
            Close();
        }
    }
}
