namespace NorleTia
{
    /// <summary>
    /// The analytics back-end: started once, after the profile loads; later calls are ignored. No analytics service
    /// runs here, so the events are logged.
    /// </summary>
    public static class Analytics
    {
        private static bool _initialized;

        public static void InitializeOnce(string userId, string version, bool isTester)
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            Log.Trace("[Analytics] start: user {0}, version {1}, tester {2}", userId, version, isTester);
        }

        public static class TrackGameEvent
        {
            public static void LogAppOpen()
            {
                Log.Trace("[Analytics] app open");
            }
        }
    }
}
