using System;

namespace Funnel
{
    /// <summary>
    /// Start-up steps posted to the funnel back-end, tagged with the user id once known.
    /// </summary>
    public static class InitializationFunnel
    {
        public static void PostBreadcrumb(string name)
        {
            throw new NotImplementedException("start-up");
        }

        public static void SetUserId(string userId)
        {
            throw new NotImplementedException("start-up");
        }
    }
}
