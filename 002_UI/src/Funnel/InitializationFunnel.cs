using NorleTia;

namespace Funnel
{
    /// <summary>
    /// Start-up steps posted to the funnel back-end, tagged with the user id once known. No funnel back-end runs here,
    /// so the steps are logged.
    /// </summary>
    public static class InitializationFunnel
    {
        private static string _userId;

        public static void PostBreadcrumb(string name)
        {
            Log.Trace("[Funnel] {0} (user {1})", name, _userId);
        }

        public static void SetUserId(string userId)
        {
            _userId = userId;
        }
    }
}
