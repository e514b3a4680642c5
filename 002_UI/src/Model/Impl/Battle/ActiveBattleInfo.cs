using jsonrpc.v2;

namespace Model.Impl.Battle
{
    /// <summary>
    /// The battle in progress, read from "client.battle.battleActiveInfo" with the catalog.
    /// </summary>
    public class ActiveBattleInfo : IActiveBattleInfo
    {
        public ActiveBattleInfo(ObjectOrArray data, ICatalog catalog)
        {
            arena = catalog.GetArenaById(data.asObject.GetInt("arenaId"));
        }

        public IArena arena { get; private set; }
    }
}
