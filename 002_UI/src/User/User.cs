using System;
using System.Collections.Generic;
using System.Linq;
using Main;
using Model;
using Model.Impl.Catalog;
using Model.Inventory;
using NorleTia;

namespace User
{
    /// <summary>
    /// The user's decks; creating it starts loading them (user.decks.get, answered by client.user.decks, which the deck
    /// controller takes), and OnUpdate or OnError follows. OnUpdate follows each decks update of the deck controller.
    /// </summary>
    public class UserDeckInfo
    {
        public UserDeckInfo()
        {
            Game.GetModel().profileController.deckController.OnDecksUpdate += () => OnUpdate.Fire();
            UpdateDeckInfo();
        }

        /// <summary>
        /// Asks the server for the decks again.
        /// </summary>
        public void UpdateDeckInfo()
        {
            CoroutineHelper.Start(Game.GetModel().communicator.SendMessage("user.decks.get", "client.user.decks", null,
                null, x => OnError.Fire(), 15));
        }

        public event Action OnUpdate;
        public event Action OnError;
    }

    /// <summary>
    /// The user's card collection, loaded by user.collection.get: {"units": [{"id", "count", "isNew"}], "dust": {factionId:
    /// amount}, "maxByRarity": [], "dustByRarity": []}. Per rarity (from 1) the last two give the most cards of a unit
    /// that count and the dust each card above that is worth.
    /// </summary>
    public class UserCollectionInfo
    {
        private readonly IGameModel _model;
        private Data _data;

        public UserCollectionInfo(IGameModel model)
        {
            _model = model;
        }

        public ICatalog catalog
        {
            get { return _model.catalog; }
        }

        /// <summary>
        /// Null until the collection is loaded.
        /// </summary>
        public IInventory userUnits
        {
            get { return _data; }
        }

        public event Action OnUpdateCollectionInfo;

        /// <summary>
        /// Whether the card is unlocked at the user's arena.
        /// </summary>
        public bool AvailableByArena(IUnitInfo unit)
        {
            return ((UnitInfo)unit).arenaId <= _model.profileController.profile.arenaId;
        }

        public int MaxCardsByRarity(int rarity)
        {
            return _data.maxByRarity[rarity - 1];
        }

        public int GetDustAmountForFaction(int factionId)
        {
            return _data.dust.GetValueOrDefault(factionId);
        }

        /// <summary>
        /// False until the first UpdateCollectionInfo has answered.
        /// </summary>
        public bool isLoaded
        {
            get { return _data != null; }
        }

        /// <summary>
        /// Reloads the collection, then raises OnUpdateCollectionInfo.
        /// </summary>
        public void UpdateCollectionInfo()
        {
            CoroutineHelper.Start(_model.communicator.Load<Data>("user.collection.get", null, x =>
            {
                _data = x;
                OnUpdateCollectionInfo.Fire();
            }));
        }

        public void ResetNewFlag(int unitId)
        {
            _data.units.First(x => x.id == unitId).isNew = false;
            _model.communicator.Send("user.unit.seen", new {unitId});
        }

        /// <summary>
        /// The dust value of the faction's surplus cards.
        /// </summary>
        public int GetExcessOfUnitsCost(int factionId)
        {
            return catalog.units.Where(x => x.factionId == factionId)
                .Sum(x => Math.Max(0, _data.GetItemCount(x.id) - MaxCardsByRarity(x.rarity)) * _data.dustByRarity[x.rarity - 1]);
        }

        public int GetNewCount(int factionId)
        {
            return _data.units.Count(x => x.isNew && catalog.GetUnitById(x.id).factionId == factionId);
        }

        /// <summary>
        /// The faction's cards that its dust can craft now.
        /// </summary>
        public int GetCraftCount(int factionId)
        {
            return catalog.units.Count(x => x.factionId == factionId && this.CanCraft(x));
        }

        private class Data : IInventory
        {
            public UnitItem[] units;
            public Dictionary<int, int> dust;
            public int[] maxByRarity;
            public int[] dustByRarity;

            public int GetItemCount(int itemId)
            {
                var unit = units.FirstOrDefault(x => x.id == itemId);
                return unit == null ? 0 : unit.count;
            }

            public bool ContainsItem(int itemId)
            {
                return GetItemCount(itemId) > 0;
            }
        }

        private class UnitItem
        {
            public int id;
            public int count;
            public bool isNew;
        }
    }

    public interface IUserUnitItemInfo
    {
        IUnitInfo unit { get; }
    }
}
