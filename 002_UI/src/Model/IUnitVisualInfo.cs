using System;
using M3;

namespace Model
{
    public interface IUnitVisualInfo
    {
        string code { get; }
        int rarity { get; }
        int mana { get; }
        int health { get; }
        int attack { get; }
        int attackBase { get; }
        int healBase { get; }
        int healthMaxDelta { get; }
        UnitColorDemand[] colorDemands { get; }
    }

    /// <summary>
    /// The parameters IUnitVisualInfo does not carry.
    /// </summary>
    public interface IUnitCoreParameters
    {
    }

    /// <summary>
    /// count gems of color that a unit needs; equal demands are equal and hash alike.
    /// </summary>
    [Serializable]
    public class UnitColorDemand
    {
        public Colors color;
        public int count;

        public UnitColorDemand()
        {
        }

        public UnitColorDemand(UnitColorDemand other)
        {
            color = other.color;
            count = other.count;
        }

        public override bool Equals(object obj)
        {
            return obj is UnitColorDemand other && other.color == color && other.count == count;
        }

        public override int GetHashCode()
        {
            return color.GetHashCode() * 31 + count;
        }
    }

    public enum HealType
    {
    }

    public enum AttackType
    {
        Single,

        /// <summary>
        /// Hits every opponent unit.
        /// </summary>
        Mass,
    }

    /// <summary>
    /// The values are the 1-based rarity numbers.
    /// </summary>
    public enum RarityTypes
    {
        Rare3 = 3,
        Epic4 = 4,
    }

    public enum EffectTypes
    {
    }

    /// <summary>
    /// A unit is placed on its player's board; a spell hits an opponent's unit.
    /// </summary>
    public enum UnitType
    {
        Unit,
        Spell,
    }
}
