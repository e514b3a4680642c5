/*
 * Builds the display data for a chest's contents from server event parameters and claims them. The
 * constructor and every OnUpdate call Initialize, which looks up the chest prototype by "chestId",
 * parses each entry of "bonuses" through ParseBonusItem and replaces chestInfo as a whole. Parsing
 * throws InvalidOperationException on an unknown chest, an unknown card or a bonus whose type is
 * None, so a bad payload fails at construction or update instead of producing partial contents.
 * OnGetPressed sends the claim with this event's id, then refreshes the collection and raises the
 * tutorial event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using Model.Chest;
using Model.Events;
using Model.Impl.Chest;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.OpenChest;

namespace Model.Impl.EventSystemEvents
{
    /// <summary>
    /// Содержимое сундука.
    /// Срабатывает после боя
    /// </summary>
    public class ChestContentEvent : Event
    {
        /// <summary>
        /// Replaced by a new object on every update, so a reference taken earlier keeps the old
        /// contents.
        /// </summary>
        public OpenChestInfo chestInfo;

        [NotNull]
        private readonly IGameModel _model;

        public ChestContentEvent(IEvent evt, [NotNull] IGameModel model) : base(evt)
        {
            _model = model;
            Initialize();
        }

        public void OnGetPressed()
        {
            _model.communicator.Send("user.chest.content", new {id});
            // Asked after the claim, so the collection reloads with the cards credited.
            _model.profileController.collectionInfo.UpdateCollectionInfo();
            Tutorial.Base.TutorialEvents.Raise(Tutorial.Base.TutorialEvents.ChestCollected);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            Initialize();
        }

        private void Initialize()
        {
            var chestId = parameters.GetInt("chestId");
            var prototype = _model.catalog.chestPrototypes.FirstOrDefault(x => x.id == chestId);

            if (prototype == null)
            {
                Log.WarningWitoutStack("Chest id: {0}", chestId);
                throw new InvalidOperationException("Chest not found");
            }

            var contents = new List<ChestContent>();
            var chestBonuses = parameters.GetArray("bonuses");

            // Contents keep the order of the server's bonus array; an empty array yields an empty
            // Contents array.
            for (int iC = 0; iC != chestBonuses.Count; iC++)
            {
                var bonus = chestBonuses.GetObject(iC);
                contents.Add(ParseBonusItem(bonus, _model.catalog));
            }

            chestInfo = new OpenChestInfo
            {
                title = prototype.title,
                ChestVisual = prototype.chestVisual,
                Contents = contents.ToArray(),
            };
        }

        private static ChestContent ParseBonusItem(IObject bonus, ICatalog catalog)
        {
            var res = new ChestContent
            {
                Count = bonus.GetInt("amount"),
                ChestContentType = bonus.GetEnum<ChestContentTypes>("res"),
            };

            if (res.ChestContentType == ChestContentTypes.Card)
            {
                // A card bonus with amount 3 becomes ManyCards but still gets the looked-up Card
                // and isNovelty; amount 1 stays Card.
                if (res.Count > 1)
                {
                    res.ChestContentType = ChestContentTypes.ManyCards;
                }

                var cardId = bonus.GetInt("cardId");
                var card = catalog.units.FirstOrDefault(x => x.id == cardId);

                if (card == null)
                {
                    Log.Trace("Card id: {0}", cardId);
                    throw new InvalidOperationException("Card not found in catalog.");
                }

                res.isNovelty = bonus.GetBoolean("isNovelty");
                res.Card = card;
            }

            // Checked after the card branch, so only a bonus whose "res" parsed to None reaches
            // this throw.
            if (res.ChestContentType == ChestContentTypes.None)
            {
                Log.Trace("Bonus: {0}", bonus);
                throw new InvalidOperationException("Cant parse bonus");
            }

            return res;
        }
    }
}
