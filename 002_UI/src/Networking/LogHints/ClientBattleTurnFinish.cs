/*
 * Gives the network log hint for client.battle.turnFinish as the payload's idUser value, written
 * in decimal.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ClientBattleTurnFinish : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "client.battle.turnFinish"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetInt("idUser").ToString();
        }
    }
}
