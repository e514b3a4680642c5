namespace NorleTia.Audio
{
    /// <summary>
    /// The game's side of the audio system: which channels are music, and the user's settings that mute them.
    /// </summary>
    public abstract class AudioSystemImplementation<T> where T : struct
    {
        private readonly UserAudioSettings _userAudioSettings = new UserAudioSettings();

        public abstract bool IsMusicChannel(T tag);

        public UserAudioSettings userAudioSettings
        {
            get { return _userAudioSettings; }
        }
    }
}
