using System.Linq;
using Model;
using Tutorial.Base;

namespace Tutorial.EventTriggers.Cards
{
    /// <summary>
    /// Holds while the collection has excess cards to disenchant.
    /// </summary>
    public class WhenYouCanDisenchantExcessCards()
        : TutorialStateTrigger(() => CardCollection.factionWithExcessCards != null);

    /// <summary>
    /// Holds while some card can be crafted from dust.
    /// </summary>
    public class WhenYouCanCraftCardFromDust() : TutorialStateTrigger(() => CardCollection.cardToCraft != null);

    /// <summary>
    /// What the player's collection offers the card lessons.
    /// </summary>
    public static class CardCollection
    {
        /// <summary>
        /// The first faction with excess cards, or null.
        /// </summary>
        public static IFaction factionWithExcessCards
        {
            get
            {
                var model = Main.Game.GetModel();
                var collection = model.profileController.collectionInfo;
                return collection.isLoaded
                    ? model.catalog.factions.FirstOrDefault(x => collection.GetExcessOfUnitsCost(x.id) > 0)
                    : null;
            }
        }

        public static IUnitInfo cardToCraft
        {
            get
            {
                var collection = Main.Game.GetModel().profileController.collectionInfo;
                return collection.isLoaded ? collection.GetCardThatCanBeCraftedByDefault() : null;
            }
        }
    }
}
