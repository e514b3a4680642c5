namespace Audio
{
    public enum EAudioChannel
    {
        Background,
        Event,
        EventOptional,
    }

    /// <summary>
    /// None is silence, the default of an unset tag.
    /// </summary>
    public enum EAudioEventTag
    {
        Invalid = -1,
        None = 0,
        MenuTap,
        MainMenu,
        Battle,
        Swipe,
        ChestAppear,
        ChestDrop,
        HintShow,
    }
}
