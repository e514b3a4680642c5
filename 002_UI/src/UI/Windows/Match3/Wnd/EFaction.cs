namespace UI.Windows.Match3.Wnd
{
    /// <summary>
    /// A faction as the views show it; the values are the catalog's faction ids.
    /// </summary>
    public enum EFaction
    {
        Unknown = 0,
        Knights = 1,
        Mages = 2,
    }
}
