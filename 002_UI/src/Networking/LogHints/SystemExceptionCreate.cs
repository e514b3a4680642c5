/*
 * Gives the network log hint for system.exception.create as the payload's message string.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class SystemExceptionCreate : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "system.exception.create"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetString("message", null);
        }
    }
}
