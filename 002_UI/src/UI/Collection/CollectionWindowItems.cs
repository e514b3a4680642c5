/*
 * Set clears the grid, hides every cached card, then walks the catalog's arenas in order, adding a
 * title and then that arena's matching cards. Each CollectionCard receives its unit, the user's
 * count and the tap callback, and its OnClick passes the unit back to that callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Model;
using Tutorial.Base;
using UI.Common;
using UI.Components;
using UI.Helpers;
using User;
using UnityEngine;

namespace UI.Collection
{
    /// <summary>
    /// One faction page of cards: the filter's cards under the name of the arena that unlocks them, by mana, rarity and
    /// name. Card objects are kept and reused; titles are made anew.
    /// </summary>
    public class CollectionWindowItems : MonoBehaviour
    {
        public UIScrollView scrollView;
        public CGGridWTitles grid;
        public UILabel titlePrefab;
        public CollectionCard cardPrefab;

        /// <summary>
        /// Keyed by unit id. It only grows, so changing the filter just switches which cached cards
        /// are active.
        /// </summary>
        private readonly Dictionary<int, CollectionCard> _cards = new Dictionary<int, CollectionCard>();

        public void Set(UserCollectionInfo info, ItemsFilter filter, Action<IUnitInfo> onTap)
        {
            grid.ClearAllObjects();
            // Hiding every cached card first means only the cards re-added below end up visible; a
            // card filtered out this time stays inactive.
            foreach (var card in _cards.Values)
            {
                card.gameObject.SetActive(false);
            }

            // Wraps the comparison so OrderBy can use it as an IComparer.
            var order = new ComparisonToComparerAdapter<IUnitInfo>(UnitsSortRules.CompareUnitsByManaRarityAndName);
            foreach (var arena in info.catalog.arenas)
            {
                var units = info.catalog.GetUnitsByArenaId(arena.id).Where(filter.IsSuitable).OrderBy(x => x, order).ToArray();
                // An arena with no matching card is skipped entirely, so it gets no title.
                if (units.Length == 0)
                {
                    continue;
                }

                var title = Instantiate(titlePrefab, grid.transform);
                title.text = ViewConstants.GetArenaName(arena.id);
                title.gameObject.SetActive(true);
                grid.AddElement(title.gameObject, true);

                foreach (var unit in units)
                {
                    CollectionCard card;
                    if (!_cards.TryGetValue(unit.id, out card))
                    {
                        _cards[unit.id] = card = Instantiate(cardPrefab, grid.transform);
                        // The tutorial mark, built from the unit id, is set only once, when the
                        // card object is first created.
                        TutorialObject.Mark(card.gameObject, "collection.card." + unit.id);
                    }
                    card.Set(unit, info, onTap);
                    card.gameObject.SetActive(true);
                    grid.AddElement(card.gameObject);
                }
            }
            // Lays out the grid once, after every title and card has been added.
            grid.RepositeGrid();
        }
    }

    /// <summary>
    /// A card of the collection with the user's count of it; a tap hands it on.
    /// </summary>
    public class CollectionCard : MonoBehaviour
    {
        public UILabel title;
        public UILabel count;

        private IUnitInfo _unit;
        private Action<IUnitInfo> _onTap;

        public void Set(IUnitInfo unit, UserCollectionInfo info, Action<IUnitInfo> onTap)
        {
            _unit = unit;
            _onTap = onTap;
            title.text = Locale.GetText(unit.title);
            // Shows owned over maximum, e.g. 3/20 when the user holds 3 and the cap for that
            // rarity is 20.
            count.text = string.Format("{0}/{1}", info.userUnits.GetItemCount(unit.id), info.MaxCardsByRarity(unit.rarity));
        }

        [UsedImplicitly]
        public void OnClick()
        {
            // Set must run before a click, since it supplies both the unit and the callback.
            _onTap(_unit);
        }
    }
}
