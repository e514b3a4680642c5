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
                if (!model.profileController.collectionInfo.isLoaded)
                {
                    return null;
                }

                return model.catalog.factions.FirstOrDefault(x =>
                    model.profileController.collectionInfo.GetExcessOfUnitsCost(x.id) > 0);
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
