/*
 * M3WindowType wraps an EWindowType as the manager's integer-based WindowType, with an implicit
 * conversion. The extension methods let callers close or query windows by a plain enum value.
 * WndAreYouHere shows a single button that runs the supplied callback and then closes.
 */
using System;
using NorleTia.WinSystem;

namespace UI.Windows.Match3
{
    /// <summary>
    /// The int value of each member is the window key, so reordering or inserting members changes
    /// the keys.
    /// </summary>
    public enum EWindowType
    {
        AreYouHere,
        BadConnection,
        CollectionCardCraft,
        DeckEdition,
        DeckSelection,
        Disenchant,
        NewArena,
        OpenChest,
        PuzzleList,
        PuzzleSolve,
        ArenasInfo,
        LookingForOpponent,
        RateUs,
        MessageBox,
        Wait,
        WinLooseBattle,
        InGameMenu,
        SelectFaction,
    }

    /// <summary>
    /// The game's window key: an EWindowType as the manager's WindowType.
    /// </summary>
    public class M3WindowType : WindowType
    {
        public M3WindowType(EWindowType type) : base((int)type)
        {
        }

        public static implicit operator M3WindowType(EWindowType type)
        {
            return new M3WindowType(type);
        }
    }

    /// <summary>
    /// Lets the manager take a plain EWindowType.
    /// </summary>
    public static class M3WinManagerExtensions
    {
        public static void CloseWindow(this WinManager manager, EWindowType type)
        {
            // Converts through the implicit operator, which creates a new key on every call.
            manager.CloseWindow((M3WindowType)type);
        }

        public static bool IsWindowOpened(this WinManager manager, EWindowType type)
        {
            return manager.IsWindowOpened((M3WindowType)type);
        }
    }

    public class WndAreYouHereInfo : WindowInfo<WndAreYouHere>
    {
        public WndAreYouHereInfo(Action onIAmHerePressed) : base((M3WindowType)EWindowType.AreYouHere)
        {
            this.onIAmHerePressed = onIAmHerePressed;
        }

        public Action onIAmHerePressed { get; }
    }

    public class WndAreYouHere : Window<WndAreYouHereInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "here", IAmHere);
        }

        public void IAmHere()
        {
            // The callback runs before Close removes the window.
            info.onIAmHerePressed.Fire();
            Close();
        }
    }
}
