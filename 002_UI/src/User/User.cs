using System;
using Model;
using Model.Inventory;

namespace User
{
    /// <summary>
    /// The user's decks; creating it starts loading them, and OnUpdate or OnError follows.
    /// </summary>
    public class UserDeckInfo
    {
        public UserDeckInfo()
        {
            throw new NotImplementedException("lobby");
        }

        public event Action OnUpdate;
        public event Action OnError;
    }

    /// <summary>
    /// The user's card collection.
    /// </summary>
    public class UserCollectionInfo
    {
        public ICatalog catalog { get; private set; }
        public IInventory userUnits { get; private set; }
        public event Action OnUpdateCollectionInfo;

        /// <summary>
        /// Whether the card is unlocked at the user's arena.
        /// </summary>
        public bool AvailableByArena(IUnitInfo unit)
        {
            throw new NotImplementedException("lobby");
        }

        public int MaxCardsByRarity(int rarity)
        {
            throw new NotImplementedException("lobby");
        }

        public int GetDustAmountForFaction(int factionId)
        {
            throw new NotImplementedException("lobby");
        }

        /// <summary>
        /// Reloads the collection, then raises OnUpdateCollectionInfo.
        /// </summary>
        public void UpdateCollectionInfo()
        {
            throw new NotImplementedException("lobby");
        }

        public void ResetNewFlag(int unitId)
        {
            throw new NotImplementedException("lobby");
        }

        /// <summary>
        /// The dust value of the faction's surplus cards.
        /// </summary>
        public int GetExcessOfUnitsCost(int factionId)
        {
            throw new NotImplementedException("lobby");
        }

        public int GetNewCount(int factionId)
        {
            throw new NotImplementedException("lobby");
        }

        public int GetCraftCount(int factionId)
        {
            throw new NotImplementedException("lobby");
        }
    }

    public interface IUserUnitItemInfo
    {
        IUnitInfo unit { get; }
    }
}
