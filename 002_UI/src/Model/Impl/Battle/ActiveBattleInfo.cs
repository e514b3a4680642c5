using System;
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
            throw new NotImplementedException("battle");
        }

        public IArena arena { get; private set; }
    }
}
