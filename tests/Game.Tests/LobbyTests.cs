/*
 * Drives the lobby scene end to end against a test server. Each test starts the main menu with
 * TestEngine.MainMenu, optionally editing the initial data first. It then finds scene objects and
 * private fields by name, clicks UI with UICamera.Click, and asserts on labels, windows and model
 * state. Server-side changes are made by editing test.user and then either pushing the profile or
 * asking the model to reload. Those updates reach the client asynchronously, so every assertion
 * after such a change waits with Engine.RunUntil instead of reading at once. The static helpers
 * wrap the shared game model, the window manager and repeated private-field lookups.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Audio;
using Components.StartBattle;
using Model;
using Model.Bank;
using Model.Impl.EventSystemEvents;
using NorleTia.WinSystem;
using UI.Bank;
using UI.Collection;
using UI.Lobby;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.ArenasInfo;
using UI.Windows.Match3.Wnd.DeckSelection;
using UI.Windows.Match3.Wnd.Disenchant;
using UI.Windows.Match3.Wnd.InGameMenu;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using User;
using Xunit;
using static Game.Tests.TestEngine;

namespace Game.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// Evaluated on every access, so it always returns whatever model Main.Game holds at that
        /// moment.
        /// </summary>
        private static IGameModel Model => Main.Game.GetModel();

        private static WinManager Manager => WinManager.instance;

        /// <summary>
        /// Sends the whole current profile under the "client.user.profile" notification, wrapped in
        /// an object with a profile property; tests call it after editing test.user.profile so the
        /// lobby sees the new values.
        /// </summary>
        private static void PushProfile(TestServer test) => test.server.Push(test.user, "client.user.profile", new { test.user.profile });

        /// <summary>
        /// Goes through two private fields, progressView and then its progress label; the tests
        /// show the text as cups/next-threshold, or just the cup count at the top arena.
        /// </summary>
        private static string Progress(LobbyScreen lobby) => TestEngine.Field<UILabel>(TestEngine.Field<CupsProgressView>(lobby, "progressView"), "progress").text;

        /// <summary>
        /// Only active cards under the page's grid are found, in hierarchy order, which the title
        /// assertions rely on.
        /// </summary>
        private static CollectionCard[] Cards(CollectionWindowItems page) => page.grid.GetComponentsInChildren<CollectionCard>();

        private static string[] Titles(CollectionWindowItems page) => Cards(page).Select(x => x.title.text).ToArray();

        [Fact]
        public void G4_Lobby()
        {
            // The using declaration disposes the test setup when the method ends.
            using var test = TestEngine.MainMenu();
            var lobby = TestEngine.Scene<LobbyScreen>();
            var deckButton = TestEngine.Field<DeckSelectionButton>(lobby, "deckButton");
            Assert.Equal("Arena 1", TestEngine.Field<UILabel>(lobby, "currentArenaName").text);
            Assert.Equal("0/400", Progress(lobby));
            var arenaIcon = TestEngine.Field<GameObject>(TestEngine.Field<ArenaViewInitializer>(lobby, "arenaViewInitializer"), "iconParent");
            // A local function so that the icon list can be read again after the arena changes; it
            // joins the names of all widgets under the icon parent.
            string Icons() => string.Join(",", arenaIcon.GetComponentsInChildren<UIWidget>().Select(x => x.name));
            Assert.Equal("icon1(Clone)", Icons());
            Assert.True(TestEngine.Field<GameObject>(lobby, "createDeckButton").activeSelf);
            // With no decks yet, the create-deck button is shown and the deck button is hidden.
            Assert.False(deckButton.gameObject.activeSelf);

            Model.profileController.deckController.CreateDefaultDeck();
            // Deck creation reaches the lobby asynchronously, so the button's visibility is polled
            // for up to the limit rather than asserted at once.
            Assert.True(Engine.RunUntil(() => deckButton.gameObject.activeSelf && deckButton.description.activeSelf, 5));
            Assert.Equal("ET_KNIGHTS", deckButton.factionName.text);
            deckButton.OnClick();
            Assert.True(Manager.IsWindowOpened(EWindowType.DeckSelection));

            // Arena 2 starts at 400 cups and arena 3 at 800 (see the arenas window below), so 600
            // cups reads 600/800, and the asserted bar value 0.5 matches (600-400)/(800-400).
            test.user.profile["cups"] = 600;
            test.user.profile["arenaId"] = 2;
            PushProfile(test);
            Assert.True(Engine.RunUntil(() => Progress(lobby) == "600/800" && Icons() == "icon2(Clone)", 5));
            Assert.Equal(0.5f, TestEngine.Field<UIProgressBar>(TestEngine.Field<CupsProgressView>(lobby, "progressView"), "progressBar").value);

            // Each tab click switches the lobby's screen state, and each switch is checked through
            // currentScreenState.
            UICamera.Click(Child(lobby, "ScrollToBank"));
            Assert.Equal(LobbyScreen.CurrentScreenState.Bank, lobby.currentScreenState);
            UICamera.Click(Named("lobby.tab.collections.btn"));
            Assert.Equal(LobbyScreen.CurrentScreenState.Collection, lobby.currentScreenState);

            // The arenas with the cups each takes, the player's marked.
            UICamera.Click(Child(lobby, "ShowArenasInfo"));
            // Single fails the test if the click opened no arenas window or more than one.
            var arenas = Manager.windows.OfType<ArenasWindow>().Single();
            Assert.Equal(new[] { "ARENA_1 0", "ARENA_2 400", "ARENA_3 800" }, Labels(arenas));
            // Only the second arena's "current" marker is active, which matches the arenaId 2
            // pushed above.
            Assert.Equal(new[] { false, true, false }, arenas.GetComponentsInChildren<UILabel>().Select(x => Child(x, "current").activeSelf));
            UICamera.Click(Child(arenas, "close"));

            // The options menu's switches mute and unmute the music and the sounds, and the choice is kept.
            bool Muted(NorleTia.Audio.IChannel channel) => ((Component)channel).GetComponent<AudioSource>().mute;
            UICamera.Click(Child(lobby, "ShowInGameMenu"));
            var menu = Manager.windows.OfType<InGameMenuWindow>().Single();
            UICamera.Click(Child(menu, "music"));
            UICamera.Click(Child(menu, "sound"));
            Assert.True(Muted(M3AudioController.musicChannel) && Muted(M3AudioController.eventChannel));
            UICamera.Click(Child(menu, "close"));
            // Reopening the menu builds a new window, so it is looked up again; its toggles must
            // show the muted state kept from before.
            UICamera.Click(Child(lobby, "ShowInGameMenu"));
            menu = Manager.windows.OfType<InGameMenuWindow>().Single();
            Assert.False(Child(menu, "music").GetComponent<UIToggle>().value || Child(menu, "sound").GetComponent<UIToggle>().value);
            UICamera.Click(Child(menu, "music"));
            Assert.False(Muted(M3AudioController.musicChannel));
            // The choice persists in PlayerPrefs: music back on (1), sound still off (0).
            Assert.Equal((1, 0), (PlayerPrefs.GetInt("NorleTia.Audio.musicOn"), PlayerPrefs.GetInt("NorleTia.Audio.soundOn")));
        }

        [Fact]
        public void Lobby_top_arena_and_broken_current_deck()
        {
            // The callback edits the initial data before the lobby loads: top arena 3, 900 cups,
            // and a current deck id of 7, which matches no deck because the only deck has id 1.
            using var test = TestEngine.MainMenu(data =>
            {
                data["profile"]["arenaId"] = 3;
                data["profile"]["cups"] = 900;
                data["profile"]["currentDeckId"] = 7;
                data["decks"] = JsonNode.Parse("[{\"id\": 1, \"factionId\": 2, \"units\": [3, 3, 4, 4]}]");
            });
            var lobby = TestEngine.Scene<LobbyScreen>();
            var deckButton = TestEngine.Field<DeckSelectionButton>(lobby, "deckButton");
            // At the top arena the progress shows the bare cup count, and the cups icon is hidden.
            Assert.Equal("900", Progress(lobby));
            Assert.False(TestEngine.Field<GameObject>(TestEngine.Field<CupsProgressView>(lobby, "progressView"), "cupsIcon").activeSelf);

            // The current deck is gone: the button stays, without a description, and a battle is refused.
            Assert.True(deckButton.gameObject.activeSelf);
            Assert.False(deckButton.description.activeSelf);

            // A deck whose cards the user lacks is not correct, and a battle is refused, until the user has them.
            test.user.profile["currentDeckId"] = 1;
            PushProfile(test);
            // The description appears once deck 1, which exists, becomes current.
            Assert.True(Engine.RunUntil(() => deckButton.description.activeSelf, 5));
            var controller = Model.profileController;
            Assert.False(controller.deckController.GetCurrentDeck(controller).isCorrect);
            // The request does not start a battle; it opens a message box with the broken-deck
            // text instead.
            new BattleRequestor(Model).MakeRequest();
            Assert.Equal("ET_BROKEN_DECK_WARNING", Manager.windows.OfType<WndMessageBox>().Single().info.text);
            // Deck 1 lists unit 4 twice, so two copies are given. A fresh UserDeckInfo's OnUpdate
            // is used as the sign that deck data has reloaded before the deck is checked again.
            test.user.units[4] = 2;
            var loaded = false;
            new UserDeckInfo().OnUpdate += () => loaded = true;
            Assert.True(Engine.RunUntil(() => loaded, 5));
            Assert.True(controller.deckController.GetCurrentDeck(controller).isCorrect);
        }

        [Fact]
        public void G6_Collection()
        {
            // The mages' apprentice below its limit: its craft costs more dust than is left once the fire adept is crafted.
            using var test = TestEngine.MainMenu(data => data["collection"]["startUnits"]["3"] = 1);
            var lobby = TestEngine.Scene<LobbyScreen>();
            var gui = lobby.collectionWindow.gui;
            var page = lobby.collectionsController.scrollItem;
            // Cards are filled in asynchronously, so the test first waits for the page to have
            // any.
            Assert.True(Engine.RunUntil(() => Cards(page).Length > 0, 5));
            Assert.Equal(new[] { "UNIT_SQUIRE", "UNIT_ARCHER", "UNIT_KNIGHT", "UNIT_PALADIN" }, Titles(page));
            // Arena headers are labels placed directly under the grid; the parent filter skips the
            // labels inside the cards.
            Assert.Equal(new[] { "Arena 1", "Arena 2", "Arena 3" },
                page.grid.GetComponentsInChildren<UILabel>().Where(x => x.transform.parent == page.grid.transform).Select(x => x.text));
            Assert.Equal("3/2", Cards(page)[0].count.text);

            // Paging right replaces the current page. The page is fetched again, and the main
            // scroll dragger must now point at its scroll view.
            UICamera.Click(Child(gui, "FractionRight"));
            Assert.True(Engine.RunUntil(() => lobby.mainScrollDragger.scrollView != null, 5));
            page = lobby.collectionsController.GetCurrentPage();
            Assert.Same(page.scrollView, lobby.mainScrollDragger.scrollView);
            Assert.Equal(new[] { "UNIT_APPRENTICE", "UNIT_FIRE_ADEPT", "UNIT_SORCERER", "UNIT_ARCHMAGE" }, Titles(page));
            Assert.Equal("2", gui.craftMarkerValue.text);

            // A tap opens the card's craft window; crafting spends the faction's dust and updates the page.
            Cards(page)[1].OnClick();
            UICamera.Click(Named("craftWnd.btnCreate"));
            Assert.True(Engine.RunUntil(() => Cards(page)[1].count.text == "2/2", 5));
            // The marker drops from 2 to 0 after the single craft, which agrees with the opening
            // comment that the apprentice cannot be afforded afterwards.
            Assert.Equal("0", gui.craftMarkerValue.text);

            // Without the dust the craft button is off: its tap neither crafts nor closes the window.
            Cards(page)[0].OnClick();
            UICamera.Click(Named("craftWnd.btnCreate"));
            // A few frames are run so that any craft or close would have happened before the
            // window is checked.
            Engine.RunFrames(5);
            Assert.True(Manager.IsWindowOpened(EWindowType.CollectionCardCraft));
            // Single requires the craft window to be the only open window.
            UICamera.Click(Child(Manager.windows.Single(), "close"));

            gui.searchInput.value = "adept";
            Assert.True(Engine.RunUntil(() => Titles(page).SequenceEqual(new[] { "UNIT_FIRE_ADEPT" }), 2));
            // The search is cleared so the next check sees the rarity filter alone; clicking the
            // same rarity box again turns it off before the mana filter is tried.
            gui.searchInput.value = "";
            UICamera.Click(gui.rarityCheckBoxes[2].gameObject);
            Assert.True(Engine.RunUntil(() => Titles(page).SequenceEqual(new[] { "UNIT_SORCERER" }), 2));
            UICamera.Click(gui.rarityCheckBoxes[2].gameObject);
            UICamera.Click(gui.manaCheckBoxes[3].gameObject);
            Assert.True(Engine.RunUntil(() => Titles(page).SequenceEqual(new[] { "UNIT_ARCHMAGE" }), 2));
        }

        [Fact]
        public void Disenchant_and_the_card_crafted_by_default()
        {
            using var test = TestEngine.MainMenu();
            var info = Model.profileController.collectionInfo;
            // Counts collection reloads; Load compares against this counter so that each change is
            // seen by the model before the next assertion.
            var loads = 0;
            info.OnUpdateCollectionInfo += () => loads++;
            // Applies a server-side change to test.user, asks the collection to reload, and waits
            // until OnUpdateCollectionInfo has fired at least once more than before.
            void Load(Action change)
            {
                var n = loads;
                change();
                info.UpdateCollectionInfo();
                Assert.True(Engine.RunUntil(() => loads > n, 5));
            }

            // An empty change just loads the initial collection.
            Load(() => { });
            Assert.Equal(4, info.GetCardThatCanBeCraftedByDefault().id);
            // Disenchant-all opens a window whose only label shows the dust it would yield, 10.
            UICamera.Click(Named("collection.desinchantAll"));
            Assert.Equal("10", Labels(Manager.windows.Single()).Single());
            UICamera.Click(Named("disenchantWnd.btn"));
            // After disenchanting, unit 1 keeps 2 copies, faction 1 holds the 10 dust, and no
            // excess units cost is left.
            Assert.True(Engine.RunUntil(() => info.userUnits.GetItemCount(1) == 2, 5));
            Assert.Equal(10, info.GetDustAmountForFaction(1));
            Assert.Equal(0, info.GetExcessOfUnitsCost(1));

            // The cheapest card by mana that the dust buys, below its limit, of the user's arena, and dustable.
            Load(() => test.user.dust[2] = 99);
            // With 99 dust in faction 2 no card is affordable; 5000 dust makes card 4 the choice
            // again.
            Assert.Null(info.GetCardThatCanBeCraftedByDefault());
            Load(() => test.user.dust[2] = 5000);
            Assert.Equal(4, info.GetCardThatCanBeCraftedByDefault().id);
            // Two copies of card 4 leave no candidate in the current arena. Moving to arena 3 then
            // makes card 6 the choice, until it too has two copies.
            Load(() => test.user.units[4] = 2);
            Assert.Null(info.GetCardThatCanBeCraftedByDefault());
            test.user.profile["arenaId"] = 3;
            PushProfile(test);
            // The profile push is asynchronous, so the test waits for the model's arenaId before
            // asking again.
            Assert.True(Engine.RunUntil(() => Model.profileController.profile.arenaId == 3, 5));
            Assert.Equal(6, info.GetCardThatCanBeCraftedByDefault().id);
            Load(() => test.user.units[6] = 2);
            Assert.Null(info.GetCardThatCanBeCraftedByDefault());
        }

        [Fact]
        public void CompareUnitsByManaRarityAndName()
        {
            // Builds a fake unit info that exposes only mana, rarity and title.
            IUnitInfo Unit(int mana, int rarity, string title) => Fake.Of<IUnitInfo>(new { mana, rarity, title });
            // Listed so that sorting must reverse them: mana decides first (2 after 1), then
            // rarity (2 after 1), then title ("b" after "a").
            var units = new[] { Unit(2, 1, "a"), Unit(1, 2, "a"), Unit(1, 1, "b"), Unit(1, 1, "a") };
            // The adapter wraps the Comparison method as an IComparer so that OrderBy can use it.
            Assert.Equal(units.Reverse(), units.OrderBy(x => x, new ComparisonToComparerAdapter<IUnitInfo>(UnitsSortRules.CompareUnitsByManaRarityAndName)));
            // A null second argument throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => UnitsSortRules.CompareUnitsByManaRarityAndName(units[0], null));
        }

        [Fact]
        public void G7_Bank()
        {
            using var test = TestEngine.MainMenu();
            var bank = TestEngine.Scene<LobbyBankItem>();
            UIBankCard[] cards = null;
            // Bank cards arrive asynchronously; the lambda keeps the last array it read so the
            // cards can be used after the wait.
            Assert.True(Engine.RunUntil(() => (cards = bank.groupOfCardsTable.GetComponentsInChildren<UIBankCard>()).Length > 0, 5));
            Assert.Equal(new[] { "CHEST_WOODEN 100", "CHEST_SILVER 40", "100 99" }, cards.Select(x => x.title.text + " " + x.price.text));

            var profile = Model.profileController.profile;
            cards[0].OnClick();
            // The wooden chest costs 100 soft money, leaving 400, and its contents arrive as a
            // ChestContentEvent.
            Assert.True(Engine.RunUntil(() => profile.moneySoft == 400 && Model.eventManager.GetEvent<ChestContentEvent>() != null, 5));
            cards[1].OnClick();
            // The silver chest costs 40 hard money and leaves 10. A second silver purchase cannot
            // be paid and shows the not-enough message instead.
            Assert.True(Engine.RunUntil(() => profile.moneyHard == 10, 5));
            cards[1].OnClick();
            Assert.Equal("ET_NO_ENOUGH_GOLD", Manager.windows.OfType<WndMessageBox>().Single().info.text);

            // A purchase with real money stays unpaid until the store's payment has been made.
            cards[2].OnClick();
            // RunUntil is expected to time out here: no payment is recorded yet, so hard money
            // must stay at 10.
            Assert.False(Engine.RunUntil(() => profile.moneyHard != 10, 1));
            // Once the store payment is recorded on the server, the next tap grants 100 hard
            // money, so 10 + 100 = 110.
            test.server.Pay(test.user, "hard_100");
            cards[2].OnClick();
            Assert.True(Engine.RunUntil(() => profile.moneyHard == 110, 5));
        }
    }
}
