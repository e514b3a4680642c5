/*
 * Gives the network log hint for client.battle.turnStart as the payload's idUser value, written in
 * decimal.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ClientBattleTurnStart : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.turnStart"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetInt("idUser").ToString();
        }
    }
}
