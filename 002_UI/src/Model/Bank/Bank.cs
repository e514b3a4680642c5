using System;
using System.Collections.Generic;

namespace Model.Bank
{
    /// <summary>
    /// What a bank card sells (Chest, HardCurrency) and what it costs (HardCurrency, SoftCurrency, Real money).
    /// </summary>
    public enum CurrencyType
    {
        Chest,
        HardCurrency,
        SoftCurrency,
        Real,
    }

    /// <summary>
    /// One offer in the bank.
    /// </summary>
    public interface IBankCard
    {
        int id { get; }
        CurrencyType cardType { get; }
        CurrencyType priceCurrencyType { get; }
        int price { get; }

        /// <summary>
        /// The store's product id.
        /// </summary>
        string productId { get; }

        /// <summary>
        /// What the card sells: the chest prototype's id, or the amount of hard currency.
        /// </summary>
        int chestId { get; }

        int amount { get; }
    }

    public interface IPurchaseConfig
    {
        event Action<List<IBankCard>> onUpdate;

        /// <summary>
        /// Requests the offers, then raises onUpdate.
        /// </summary>
        void UpdatePurchaseConfig();

        /// <summary>
        /// Buys a chest card with in-game currency.
        /// </summary>
        void BuyChest(int id);

        void BuyProduct(string productId);
    }
}
