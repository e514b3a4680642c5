namespace Model.News
{
    public enum UpdateType
    {
        Optional,
        Must,
    }

    public interface INewsAboutUpdate
    {
        UpdateType appUpdateType { get; }
    }

    /// <summary>
    /// News the server pushes; newsAboutUpdate is null while no app update is announced.
    /// </summary>
    public interface INewsSystem
    {
        INewsAboutUpdate newsAboutUpdate { get; }
    }
}
