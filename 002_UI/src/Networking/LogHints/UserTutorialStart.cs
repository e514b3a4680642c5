/*
 * Gives the network log hint for user.tutorial.start as the payload's 64-bit id written as text.
 */
using NorleTia;

namespace Networking.LogHints
{
    public class UserTutorialStart : INetworkLogHintBuilder
    {
        public string method
        {
            get { return "user.tutorial.start"; }
        }

        public string BuildHint(NorleTia.JSON.JsonObject data)
        {
            return data.GetInt64("id").ToString();
        }
    }
}
