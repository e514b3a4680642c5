/*
 * Holds the game's fixed catalog of units, arenas, chest prototypes, factions and puzzles, filled
 * in one step when the catalog.get answer arrives, and gives lookups by id over those arrays.
 * UpdateCatalog returns the load as an IEnumerator for the caller to run. Until its callback has
 * run and isReady is true, every array is null and the lookups throw. The entity classes are the
 * shapes the answer is deserialized into, exposed through their interfaces. ChestPrototype prices
 * an instant unlock from the configured seconds per hard-currency unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using M3;
using Model.Chest;
using Model.Profile;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace Model.Impl.Catalog
{
    /// <summary>
    /// Loaded from the server by catalog.get: {"units", "arenas", "chestPrototypes", "factions", "puzzles"}, arrays of
    /// the entities below with their members' names.
    /// </summary>
    public class EntitiesCatalog : ICatalog
    {
        private readonly IGameModel _model;

        public EntitiesCatalog(IGameModel model)
        {
            _model = model;
        }

        public bool isReady { get; private set; }
        public IChestPrototype[] chestPrototypes { get; private set; }
        public IUnitInfo[] units { get; private set; }
        public IArena[] arenas { get; private set; }
        public IFaction[] factions { get; private set; }
        public IPuzzlesCollection puzzlesCollection { get; private set; }

        /// <summary>
        /// Loads the catalog from the server, then sets isReady.
        /// </summary>
        public IEnumerator UpdateCatalog()
        {
            // The callback assigns all five collections first and sets isReady last, so code that
            // checks isReady sees a complete catalog.
            return _model.communicator.Load<Data>("catalog.get", null, data =>
            {
                units = data.units;
                arenas = data.arenas;
                chestPrototypes = data.chestPrototypes;
                factions = data.factions;
                // The puzzles array is wrapped in a new collection on each load, so earlier
                // references keep the old puzzles.
                puzzlesCollection = new PuzzlesCollection { puzzles = data.puzzles };
                isReady = true;
            });
        }

        public int GetFactionIndexById(int factionId)
        {
            // Returns a position in the factions array, not an id, and -1 when no faction matches;
            // with ids [3, 7], factionId 7 gives 1.
            return Array.FindIndex(factions, x => x.id == factionId);
        }

        public IArena GetArenaById(int id)
        {
            // Null when no arena has the id.
            return arenas.FirstOrDefault(x => x.id == id);
        }

        public IUnitInfo GetUnitById(int id)
        {
            return units.FirstOrDefault(x => x.id == id);
        }

        public IUnitInfo[] GetUnitsByArenaId(int arenaId)
        {
            // The cast holds because units is only ever set from Data's UnitInfo array; arenaId is
            // not part of IUnitInfo.
            return units.Where(x => ((UnitInfo)x).arenaId == arenaId).ToArray();
        }

        /// <summary>
        /// The field names match the keys of the catalog.get answer.
        /// </summary>
        private class Data
        {
            public UnitInfo[] units;
            public Arena[] arenas;
            public ChestPrototype[] chestPrototypes;
            public Faction[] factions;
            public Puzzle[] puzzles;
        }
    }

    public class UnitInfo : IUnitInfo
    {
        public int id { get; set; }
        public string title { get; set; }
        public int mana { get; set; }
        public int rarity { get; set; }
        public int factionId { get; set; }
        public bool isDustable { get; set; }
        public int buyPrice { get; set; }
        public UnitColorDemand[] colorDemands { get; set; }
        public UnitType type { get; set; }

        /// <summary>
        /// The arena that first unlocks the unit.
        /// </summary>
        public int arenaId { get; set; }
    }

    public class Arena : IArena
    {
        public int id { get; set; }
        public string title { get; set; }
        public int cups { get; set; }
        public Colors[] fieldColors { get; set; }
    }

    public class Faction : IFaction
    {
        public int id { get; set; }
    }

    public class ChestPrototype : IChestPrototype
    {
        public int id { get; set; }
        public string title { get; set; }
        public ChestVisualTypes chestVisual { get; set; }
        public int arenaId { get; set; }
        public int unlockSeconds { get; set; }
        public int cardsCount { get; set; }

        /// <summary>
        /// Rarity → the guaranteed number of cards of it.
        /// </summary>
        public Dictionary<int, int> cardsMin { get; set; }

        public int GetCardsMinByRarity(RarityTypes rarity)
        {
            // A rarity missing from cardsMin gives 0.
            return cardsMin.GetValueOrDefault((int)rarity);
        }

        /// <summary>
        /// One hard-currency unit per started timeForOneHardMoney of the unlock time, as a running unlock is priced.
        /// </summary>
        public int GetPriceBuyHard()
        {
            // The configuration must be loaded and this value must be positive, or the division
            // below fails.
            var seconds = Main.Game.GetModel().configuration.chest.timeForOneHardMoney;
            // Rounds up: 3600 unlock seconds at 600 seconds per unit cost 6, 3601 seconds cost 7,
            // and 0 seconds cost 0.
            return (unlockSeconds + seconds - 1) / seconds;
        }

        public bool CanBuy(IUserProfile profile)
        {
            // Having exactly the price is enough.
            return profile.moneyHard >= GetPriceBuyHard();
        }
    }

    public class PuzzlesCollection : IPuzzlesCollection
    {
        public Puzzle[] puzzles { get; set; }
    }
}
