namespace NorleTia
{
    using System;

    /// <summary>
    /// The analytics back-end: started once, after the profile loads; later calls are ignored.
    /// </summary>
    public static class Analytics
    {
        public static void InitializeOnce(string userId, string version, bool isTester)
        {
            throw new NotImplementedException("start-up");
        }

        public static class TrackGameEvent
        {
            public static void LogAppOpen()
            {
                throw new NotImplementedException("start-up");
            }
        }
    }
}
