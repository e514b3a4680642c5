using jsonrpc.v2;

namespace Model.Impl.Battle
{
    /// <summary>
    /// The battle in progress, read from "client.battle.battleActiveInfo" with the catalog. The arena is looked up
    /// when read: a session that starts in a battle learns of it before the catalog loads.
    /// </summary>
    public class ActiveBattleInfo : IActiveBattleInfo
    {
        private readonly ICatalog _catalog;
        private readonly int _arenaId;

        public ActiveBattleInfo(ObjectOrArray data, ICatalog catalog)
        {
            _catalog = catalog;
            _arenaId = data.asObject.GetInt("arenaId");
        }

        public IArena arena
        {
            get { return _catalog.GetArenaById(_arenaId); }
        }
    }
}
