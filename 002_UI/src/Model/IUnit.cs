using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// A battle unit on a board cell.
    /// </summary>
    public interface IUnit
    {
        int id { get; }
        IUnitInfo prototypeUnit { get; }
        IEnumerable<IUnitEffect> effects { get; }
        int attack { get; }
        AttackType attackType { get; }

        /// <summary>
        /// Its stats as its card shows them: attack, attack type, health and the mana it costs.
        /// </summary>
        UnitVisualInfo info { get; }
    }

    public interface IUnitEffect
    {
        EffectTypes type { get; }
    }
}
