using M3;

namespace Model
{
    /// <summary>
    /// The game's entities as the server describes them; usable once isReady.
    /// </summary>
    public interface ICatalog
    {
        bool isReady { get; }
        Chest.IChestPrototype[] chestPrototypes { get; }
        IUnitInfo[] units { get; }
        IArena[] arenas { get; }
        IFaction[] factions { get; }
        IPuzzlesCollection puzzlesCollection { get; }
        int GetFactionIndexById(int factionId);

        /// <summary>
        /// Null when there is no arena with that id.
        /// </summary>
        IArena GetArenaById(int id);

        IUnitInfo GetUnitById(int id);

        /// <summary>
        /// The units first unlocked at that arena.
        /// </summary>
        IUnitInfo[] GetUnitsByArenaId(int arenaId);
    }

    /// <summary>
    /// A card's prototype in the catalog.
    /// </summary>
    public interface IUnitInfo
    {
        int id { get; }
        string title { get; }
        int mana { get; }
        int rarity { get; }
        int factionId { get; }

        /// <summary>
        /// Whether it can be crafted with dust, for buyPrice dust.
        /// </summary>
        bool isDustable { get; }

        int buyPrice { get; }
        UnitColorDemand[] colorDemands { get; }
        UnitType type { get; }
    }

    public interface IArena
    {
        int id { get; }
        string title { get; }

        /// <summary>
        /// The cups needed to reach the arena.
        /// </summary>
        int cups { get; }

        Colors[] fieldColors { get; }
    }

    public interface IFaction
    {
        int id { get; }
    }

    public interface IPuzzlesCollection
    {
        Puzzle[] puzzles { get; }
    }

    /// <summary>
    /// A training puzzle: its field in the match-3 wire form (see Field.Parse), the gems of each colour to collect and
    /// the moves allowed.
    /// </summary>
    public class Puzzle
    {
        public int id;
        public string title;
        public int width;
        public string field;
        public UnitColorDemand[] goal;
        public int moves;
    }
}
