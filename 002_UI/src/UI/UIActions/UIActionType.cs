namespace UI.UIActions
{
    /// <summary>
    /// The card action an effect plays for; NotSet plays none.
    /// </summary>
    public enum UIActionType
    {
        NotSet
    }
}
