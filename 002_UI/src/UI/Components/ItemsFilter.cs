using System.Collections.Generic;

namespace UI.Components
{
    /// <summary>
    /// Which cards the collection shows: a faction, a search text, and the rarities and manas checked.
    /// </summary>
    public class ItemsFilter
    {
        /// <summary>
        /// The values are the rarity checkboxes' indexes.
        /// </summary>
        public enum Rarity
        {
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
    }
}
