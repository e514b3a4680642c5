using System;
using Main;
using Model;
using NorleTia;
using NorleTia.WinSystem;
using Tutorial.Base;
using Tutorial.Script;
using User;

namespace UI.Windows.Match3.Wnd.CardCraft
{
    /// <summary>
    /// Card details and crafting; from battle it shows battleUnit and has no deck info. The craft button is on only for a
    /// card the collection's rules let the player craft.
    /// </summary>
    public class WndCardCraftInfo : WindowInfo<WndCardCraft>
    {
        public WndCardCraftInfo() : base((M3WindowType)EWindowType.CollectionCardCraft)
        {
        }

        public int unitId;
        public UserCollectionInfo userCollectionInfo;
        public UserDeckInfo userDeckInfo;
        public Action onCraftComplete;
        public IUnit battleUnit;
    }

    public class WndCardCraft : Window<WndCardCraftInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            TutorialObject.AddChildren(transform, "craftWnd.hint", "craftWnd.btnCreate.arrow");
            var create = TutorialObject.Mark(WindowParts.Button(transform, "create", Craft), "craftWnd.btnCreate");
            var collection = info.userCollectionInfo;
            create.gameObject.SetActive(collection.isLoaded && collection.CanCraft(collection.catalog.GetUnitById(info.unitId)));
        }

        /// <summary>
        /// Crafts the card on the server; onCraftComplete runs once it is done.
        /// </summary>
        public void Craft()
        {
            Game.TriggerTutorialEvent(CanCraftCard.CRAFT_UNIT_PRESSED);
            CoroutineHelper.Start(Game.GetModel().communicator.SendMessage("user.unit.craft", "client.ok",
                new {info.unitId}, result => info.onCraftComplete.Fire(), null, 15));
            Close();
        }
    }
}
