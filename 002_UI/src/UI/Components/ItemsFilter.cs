using System;
using System.Collections.Generic;
using Model;

namespace UI.Components
{
    /// <summary>
    /// Which cards the collection shows: a faction, a search text, and the rarities and manas checked.
    /// </summary>
    public class ItemsFilter
    {
        /// <summary>
        /// The values are the rarity checkboxes' indexes, one below the card's rarity.
        /// </summary>
        public enum Rarity
        {
            Common,
            Uncommon,
            Rare,
            Epic,
        }

        private readonly HashSet<Rarity> _rarities = new HashSet<Rarity>();
        private readonly HashSet<int> _manas = new HashSet<int>();

        private ItemsFilter(int fractionId)
        {
            this.fractionId = fractionId;
        }

        /// <summary>
        /// A copy of source for another faction.
        /// </summary>
        public ItemsFilter(ItemsFilter source, int fractionId) : this(fractionId)
        {
            searchString = source.searchString;
            _rarities.UnionWith(source._rarities);
            _manas.UnionWith(source._manas);
        }

        public int fractionId { get; }
        public string searchString { get; set; }

        public static ItemsFilter FilterByFractionId(int factionId)
        {
            return new ItemsFilter(factionId);
        }

        public void AddRarityToFilter(Rarity rarity)
        {
            _rarities.Add(rarity);
        }

        public void RemoveRarityFromFilter(Rarity rarity)
        {
            _rarities.Remove(rarity);
        }

        public void AddManaToFilter(int mana)
        {
            _manas.Add(mana);
        }

        public void RemoveManaFromFilter(int mana)
        {
            _manas.Remove(mana);
        }

        /// <summary>
        /// A card of the faction whose name holds the search text; with rarities or manas checked, of one of them.
        /// </summary>
        public bool IsSuitable(IUnitInfo unit)
        {
            return unit.factionId == fractionId &&
                   (_rarities.Count == 0 || _rarities.Contains((Rarity)(unit.rarity - 1))) &&
                   (_manas.Count == 0 || _manas.Contains(unit.mana)) &&
                   (string.IsNullOrEmpty(searchString) ||
                    Locale.GetText(unit.title).IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
