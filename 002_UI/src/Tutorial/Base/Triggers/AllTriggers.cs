namespace Tutorial.Base.Triggers
{
    /// <summary>
    /// Fires when all its triggers hold at the same evaluation.
    /// </summary>
    public class AllTriggers(params IGameEventTriger[] triggers) : IGameEventTriger
    {
        public IGameEventTriger[] triggers { get; } = triggers;
    }
}
