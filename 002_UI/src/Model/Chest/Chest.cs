using System;
using Model.Profile;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace Model.Chest
{
    /// <summary>
    /// The names are the server's "state" words.
    /// </summary>
    public enum ChestInSlotState
    {
        Idle,
        Active,
        Ready,
    }

    /// <summary>
    /// A chest in a lobby chest slot.
    /// </summary>
    public interface IChestInSlot
    {
        /// <summary>
        /// 1-based; 0 means no slot.
        /// </summary>
        int slotIndex { get; }

        ChestInSlotState state { get; }
        IChestPrototype chestPrototype { get; }

        /// <summary>
        /// The time left on the unlock timer.
        /// </summary>
        TimeSpan remaining { get; }

        bool isTutorial { get; }
        bool IsActive();
        void OnClick();
    }

    /// <summary>
    /// A kind of chest in the catalog.
    /// </summary>
    public interface IChestPrototype
    {
        int id { get; }
        string title { get; }
        ChestVisualTypes chestVisual { get; }
        int arenaId { get; }
        int unlockSeconds { get; }
        int cardsCount { get; }

        /// <summary>
        /// The guaranteed minimum of cards of that rarity.
        /// </summary>
        int GetCardsMinByRarity(RarityTypes rarity);

        /// <summary>
        /// The hard-currency price of opening it now.
        /// </summary>
        int GetPriceBuyHard();

        bool CanBuy(IUserProfile profile);
    }
}
