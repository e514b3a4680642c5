/*
 * Gives the network log hint for client.battle.doAction as the payload's action string.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ClientBattleDoAction : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.doAction"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetString("action", null);
        }
    }
}
