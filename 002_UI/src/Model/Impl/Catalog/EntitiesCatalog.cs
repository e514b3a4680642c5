using System;
using System.Collections;
using System.Linq;
using Model.Chest;

namespace Model.Impl.Catalog
{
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
            throw new NotImplementedException("start-up");
        }

        public int GetFactionIndexById(int factionId)
        {
            return Array.FindIndex(factions, x => x.id == factionId);
        }

        public IArena GetArenaById(int id)
        {
            return arenas.FirstOrDefault(x => x.id == id);
        }

        public IUnitInfo GetUnitById(int id)
        {
            return units.FirstOrDefault(x => x.id == id);
        }

        public IUnitInfo[] GetUnitsByArenaId(int arenaId)
        {
            throw new NotImplementedException("start-up");
        }
    }
}
