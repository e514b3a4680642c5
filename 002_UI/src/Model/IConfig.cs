namespace Model
{
    /// <summary>
    /// Balance values the server supplies.
    /// </summary>
    public interface IConfig
    {
        IBattleConfig battle { get; }
        IChestConfig chest { get; }

        /// <summary>
        /// The units offered as the tutorial's reward choice.
        /// </summary>
        int[] startEpicUnits { get; }
    }

    public interface IBattleConfig
    {
        /// <summary>
        /// Mana added each turn.
        /// </summary>
        int manaAdd { get; }
    }

    public interface IChestConfig
    {
        /// <summary>
        /// Seconds of chest timer one unit of hard currency buys.
        /// </summary>
        int timeForOneHardMoney { get; }
    }
}
