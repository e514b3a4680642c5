namespace NorleTia.Audio
{
    /// <summary>
    /// One channel per value of T, on an object that survives scene loads.
    /// </summary>
    public static class AudioSystem<T> where T : struct
    {
        public static ChannelsCollection<T> channelsCollection { get; private set; }

        public static void Init(AudioSystemImplementation<T> implementation)
        {
            channelsCollection = new ChannelsCollection<T>(implementation);
        }
    }
}
