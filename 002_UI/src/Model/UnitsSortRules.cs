/*
 * Orders units by mana, then rarity, then title, and uses that order to pick the first unit a
 * player's collection can craft. Both comparison overloads end in the IUnitInfo one.
 * GetCardThatCanBeCraftedByDefault filters the catalog with CanCraft before sorting.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

namespace Model
{
    public static class UnitsSortRules
    {
        // ReSharper disable once SuggestBaseTypeForParameter
        public static int CompareUnitsByManaRarityAndName([NotNull] User.IUserUnitItemInfo x,
            [NotNull] User.IUserUnitItemInfo y)
        {
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            // A null unit inside either item reaches the inner overload and is reported there as
            // unit1 or unit2.
            return CompareUnitsByManaRarityAndName(x.unit, y.unit);
        }

        public static int CompareUnitsByManaRarityAndName([NotNull] IUnitInfo unit1, [NotNull] IUnitInfo unit2)
        {
            if (unit1 == null)
                throw new ArgumentNullException("unit1");
            if (unit2 == null)
                throw new ArgumentNullException("unit2");

            // Lower mana sorts first; with mana 3 against 3 and rarity 1 against 2 the result is
            // -1, so the rarity-1 unit comes first.
            if (unit1.mana > unit2.mana)
                return 1;

            if (unit1.mana < unit2.mana)
                return -1;

            if (unit1.rarity > unit2.rarity)
                return 1;

            if (unit1.rarity < unit2.rarity)
                return -1;

            // Equal mana and rarity fall back to a culture-sensitive title comparison, so the
            // order can vary with the current culture.
            return string.Compare(unit1.title, unit2.title, StringComparison.CurrentCulture);
        }

        [CanBeNull]
        public static IUnitInfo GetCardThatCanBeCraftedByDefault(this User.UserCollectionInfo collectionInfo)
        {
            // OrderBy is stable, so units that compare equal keep their catalog order; when
            // nothing can be crafted the result is null.
            return collectionInfo.catalog.units
                .Where(collectionInfo.CanCraft)
                .OrderBy(u => u, new ComparisonToComparerAdapter<IUnitInfo>(CompareUnitsByManaRarityAndName))
                .FirstOrDefault();
        }

        // Available in the player's arena, dustable, below its rarity's limit and within its faction's dust.
        public static bool CanCraft(this User.UserCollectionInfo collectionInfo, IUnitInfo unit)
        {
            return collectionInfo.AvailableByArena(unit) && unit.isDustable
                && collectionInfo.userUnits.GetItemCount(unit.id) < collectionInfo.MaxCardsByRarity(unit.rarity)
                && unit.buyPrice <= collectionInfo.GetDustAmountForFaction(unit.factionId);
        }
    }
}
