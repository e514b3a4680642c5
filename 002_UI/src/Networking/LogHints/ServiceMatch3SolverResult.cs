/*
 * Gives the network log hint for service.match3Solver.result as the payload's state string.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class ServiceMatch3SolverResult : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "service.match3Solver.result"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetString("state", null);
        }
    }
}
