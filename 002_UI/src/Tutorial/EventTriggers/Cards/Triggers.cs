using Tutorial.Base;

namespace Tutorial.EventTriggers.Cards
{
    /// <summary>
    /// Holds while the collection has excess cards to disenchant.
    /// </summary>
    public class WhenYouCanDisenchantExcessCards : IGameEventTriger
    {
    }

    /// <summary>
    /// Holds while some card can be crafted from dust.
    /// </summary>
    public class WhenYouCanCraftCardFromDust : IGameEventTriger
    {
    }
}
