/*
 * Holds a unit's displayable stats in Unity-serialized private fields behind read-write
 * properties, so it can be edited in the inspector or built as a copy of any IUnitVisualInfo. The
 * copy constructor fills the properties from the source. Color demands go through the setter,
 * which rebuilds each entry. The getter hands out a fresh array, so callers can't resize or
 * replace the stored one.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Model
{
    [Serializable]
    public sealed class UnitVisualInfo : IUnitVisualInfo, IUnitCoreParameters
    {
        [SerializeField] private int _attack;
        [SerializeField] private UnitColorDemand[] _colorDemands = new UnitColorDemand[0];
        /// <summary>
        /// Backs the code property; Unity matches saved data by field name, so renaming this field
        /// to follow the property loses values already serialized.
        /// </summary>
        [SerializeField] private string _graphics;
        [SerializeField] private int _health;
        [SerializeField] private int _mana;
        [SerializeField] private int _rarity;
        [SerializeField] private HealType _healType;
        [SerializeField] private AttackType _attackType;
        [SerializeField] private int _heal;

        public UnitVisualInfo()
        {
        }

        /// <summary>
        /// Copies attack, code, health, mana, rarity, color demands and the three base values;
        /// healType, attackType and heal keep their defaults.
        /// </summary>
        public UnitVisualInfo(IUnitVisualInfo info)
        {
            attack = info.attack;
            code = info.code;
            health = info.health;
            mana = info.mana;
            rarity = info.rarity;
            colorDemands = info.colorDemands;
            attackBase = info.attackBase;
            healBase = info.healBase;
            healthMaxDelta = info.healthMaxDelta;
        }

        public string code
        {
            get { return _graphics; }
            set { _graphics = value; }
        }

        public int rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }

        public int health
        {
            get { return _health; }
            set { _health = value; }
        }

        public HealType healType
        {
            get { return _healType; }
            set { _healType = value; }
        }

        public int mana
        {
            get { return _mana; }
            set { _mana = value; }
        }

        /// <summary>
        /// These three are auto-properties, not serialized fields, so Unity does not save them, and
        /// only the copy constructor sets them.
        /// </summary>
        public int attackBase { get; private set; }
        public int healBase { get; private set; }
        public int healthMaxDelta { get; private set; }

        public int attack
        {
            get { return _attack; }
            set { _attack = value; }
        }

        public AttackType attackType
        {
            get { return _attackType; }
            set { _attackType = value; }
        }

        public int heal
        {
            get { return _heal; }
            set { _heal = value; }
        }

        public UnitColorDemand[] colorDemands
        {
            get { return _colorDemands.ToArray(); }
            set { _colorDemands = value.Select(x => new UnitColorDemand(x)).ToArray(); }
        }
    }
}
