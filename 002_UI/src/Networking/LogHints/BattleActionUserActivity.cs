/*
 * Gives the network log hint for battle.action.userActivity: the payload's action string as the
 * whole summary.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class BattleActionUserActivity : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "battle.action.userActivity"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetString("action", null);
        }
    }
}
