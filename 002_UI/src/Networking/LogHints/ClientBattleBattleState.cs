/*
 * Builds the network log hint for client.battle.battleState from idExternal and round joined by a
 * dot, so 42 and 3 give "42.3".
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ClientBattleBattleState : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.battleState"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetInt("idExternal") + "." + data.GetInt("round");
        }
    }
}
