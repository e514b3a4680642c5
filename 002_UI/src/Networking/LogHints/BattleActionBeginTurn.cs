/*
 * Summarizes battle.action.beginTurn for the network log; previous a, current b and timings 1.5
 * and 0.2 give "a --> b after 1.5 timeInQueue 0.2".
 */
using NorleTia;

namespace Networking.LogHints
{
    public class BattleActionBeginTurn : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "battle.action.beginTurn"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return
                data.GetString("previous", null) +
                " --> " +
                data.GetString("current", null) +
                " after " +
                data.GetFloat("timeFromLastTimerAction") + " timeInQueue " + data.GetFloat("timeInQueue");
        }
    }
}
