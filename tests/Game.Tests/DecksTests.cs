using System.Linq;
using System.Text.Json.Nodes;
using Model;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Lobby;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.DeckSelection;
using UnityEngine;
using Xunit;
using static Game.Tests.TestEngine;

namespace Game.Tests
{
    /// <summary>
    /// The tests share the engine's static state, and the assembly turns off parallel test runs.
    /// </summary>
    public class DecksTests
    {
        /// <summary>
        /// Read anew on each access, so it always returns the model the running game holds now.
        /// </summary>
        private static IGameModel Model => Main.Game.GetModel();

        /// <summary>
        /// Single throws unless exactly one window of that type is open, so each call also asserts
        /// that.
        /// </summary>
        private static T Window<T>() => WinManager.instance.windows.OfType<T>().Single();

        /// <summary>
        /// The deck's unit ids from the server's JSON, in stored order, for comparing with int
        /// arrays.
        /// </summary>
        private static int[] Units(JsonNode deck) => deck["units"].AsArray().Select(x => (int)x).ToArray();

        /// <summary>
        /// Cards on the deck side (true) or the offered side (false), in child order; this needs
        /// exactly one editor open.
        /// </summary>
        private static DeckEditionCard[] Cards(bool inDeck) =>
            Window<DeckEditionWindow>().GetComponentsInChildren<DeckEditionCard>().Where(x => x.inDeck == inDeck).ToArray();

        // No surplus card or dust, whose lessons would come first.
        private static void NoDustLessons(JsonObject data)
        {
            data["collection"]["startUnits"]["1"] = 2;
            data["collection"]["startDust"]["2"] = 0;
        }

        // The knights' deck current, and the mages' one.
        private static TestServer TwoDecks() => TestEngine.MainMenu(data =>
        {
            NoDustLessons(data);
            data["profile"]["currentDeckId"] = 1;
            // The tests compare against these ids: deck 2 must show 3, 3, 4, 4 in the editor.
            data["decks"] = JsonNode.Parse(
                "[{\"id\": 1, \"factionId\": 1, \"units\": [1, 1, 2, 2]}, {\"id\": 2, \"factionId\": 2, \"units\": [3, 3, 4, 4]}]");
        });

        [Fact]
        public void G14_Decks_choose()
        {
            // Disposing ends the game and stops the server once the test finishes.
            using var test = TwoDecks();
            // Taken before any click, so the later wait reads the lobby's own button.
            var deckButton = TestEngine.Field<DeckSelectionButton>(TestEngine.Scene<LobbyScreen>(), "deckButton");
            UICamera.Click(Named("tutor.deckSelect.button"));
            var buttons = Window<DeckSelectionWindow>().GetComponentsInChildren<DeckSelectionButton>();
            // The labels follow the order of the decks in the data.
            Assert.Equal(new[] { "ET_KNIGHTS", "ET_MAGES" }, buttons.Select(x => x.factionName.text));
            // The target button picks the other deck, so the current id goes from 1 to 2.
            UICamera.Click(Named("selectDeck.targetButton"));
            // The pick closes the selection window and leaves no window open.
            Assert.Empty(WinManager.instance.windows);
            // The lobby's label updates only after the pick comes back, so the test waits for it.
            Assert.True(Engine.RunUntil(() => deckButton.factionName.text == "ET_MAGES", 5));
            Assert.Equal(2, (int)test.user.profile["currentDeckId"]);

            // Editing the current deck opens it in the editor.
            UICamera.Click(Named("tutor.deckSelect.button"));
            UICamera.Click(Named("editCurrentDeck.targetButton"));
            Assert.Equal(new[] { 3, 3, 4, 4 }, Cards(true).Select(x => x.unitId));

            // So does the lobby's, once the decks asked again have come, with the wait window closed.
            UICamera.Click(TestEngine.Child(Window<DeckEditionWindow>(), "close"));
            UICamera.Click(TestEngine.Child(TestEngine.Scene<LobbyScreen>(), "GoToDecksScene"));
            Assert.True(Engine.RunUntil(() => WinManager.instance.windows.OfType<DeckEditionWindow>().Any(), 5));
            // With the editor as the only open window, the wait window is known to be closed.
            Assert.Single(WinManager.instance.windows);
            Assert.Equal(new[] { 3, 3, 4, 4 }, Cards(true).Select(x => x.unitId));
        }

        private static Tutorial.TutorialView View => TestEngine.Scene<Tutorial.TutorialExecutionContext>().View;

        // The named object, once the lesson highlights it and its hint reads the text, and so waits for the player.
        private static GameObject Prompted(string name, string text)
        {
            var highlighted = TestEngine.Field<Transform>(View, "_highlightRoot");
            // The lesson highlights an object by moving it under the highlight root. The text
            // doubles as the failure message.
            Assert.True(Engine.RunUntil(() => TutorialObject.GetTutorialObject(name)?.transform.parent == highlighted
                && TestEngine.Labels(View).Contains(text), 5), text);
            return Named(name);
        }

        // Taps on the lesson's click blocker until the condition holds.
        private static void TapBlocker(System.Func<bool> until)
        {
            var blocker = TestEngine.Field<GameObject>(View, "_clickBlocker");
            Assert.True(Engine.RunUntil(() =>
            {
                // Clicks on every check, because the blocker may not react until the lesson is
                // ready.
                UICamera.Click(blocker);
                return until();
            }, 5));
        }

        [Fact]
        public void Edit_and_save_a_deck()
        {
            using var test = TwoDecks();
            // From the collection the deck picked is edited, its lesson followed as the player taps what it highlights.
            UICamera.Click(TestEngine.Scene<LobbyScreen>().collectionWindow.deckButton.editDeckButton);
            UICamera.Click(Named("selectDeck.targetButton"));
            var editor = Window<DeckEditionWindow>();
            // The picked deck is deck 2, not the current deck 1.
            Assert.Equal(2, editor.info.deckId);
            UICamera.Click(Prompted("deckEditionMode.firstCardInDeck", "ET_TUTOR_DECK_EDIT1"));

            // The card to add, highlighted for a long tap, takes no short tap; a finger held on it shows the card.
            var first = Prompted("deckEditionMode.firstCardToAdd", "ET_TUTOR_CARD_LONG_TAP");
            UICamera.Click(first);
            // The short tap opened nothing, so the editor is still the only window.
            Assert.Single(WinManager.instance.windows);
            // A hold of 1 opens the card window for unit 3, the first card offered.
            UICamera.Hold(first, 1);
            Assert.Equal(3, Window<WndCardCraft>().info.unitId);
            TapBlocker(() => !WinManager.instance.windows.OfType<WndCardCraft>().Any());

            UICamera.Click(Prompted("deckEditionMode.firstCardToAdd", "ET_TUTOR_CARD_TAP_TO_ADD"));
            UICamera.Click(Prompted("tutor.deckEdit.deckSaveButton", "ET_TUTOR_DECK_TO_SAVE_PRESS_GREEN_MARK"));
            Assert.True(Engine.RunUntil(() => Model.userSettings.GetValue("tc.deckEditionModeTutorial", null) == "1", 5));
            // The model holds the saved deck before the server's copy is compared.
            Assert.True(Engine.RunUntil(() => Model.profileController.deckController.GetDeckById(2).units[3] == 3, 5));
            // Taking out the first card in deck turned 3, 3, 4, 4 into 3, 4, 4. Adding unit 3 then
            // gave 3, 4, 4, 3.
            Assert.Equal(new[] { 3, 4, 4, 3 }, Units(test.user.decks[1]));
            // Editing deck 2 does not change the current deck.
            Assert.Equal(1, (int)test.user.profile["currentDeckId"]);
        }

        [Fact]
        public void Create_a_deck()
        {
            // The data holds no decks, so the lobby offers creation.
            using var test = TestEngine.MainMenu(NoDustLessons);
            var lobby = TestEngine.Scene<LobbyScreen>();
            var decks = lobby.collectionWindow.deckButton;
            Assert.True(Engine.RunUntil(() => decks.createDeckButton.activeSelf && !decks.editDeckButton.activeSelf, 5));
            // The lobby's own create button, separate from the collection's.
            UICamera.Click(TestEngine.Field<GameObject>(lobby, "createDeckButton"));
            var editor = Window<DeckEditionWindow>();
            Assert.True(editor.info.isNew);

            // Its lesson: a finger held on the first card shows it, a tap puts it in and one takes it out again.
            UICamera.Hold(Prompted("deckEditionMode.firstCardToAdd", "ET_TUTOR_CARD_LONG_TAP"), 1);
            TapBlocker(() => !WinManager.instance.windows.OfType<WndCardCraft>().Any());
            UICamera.Click(Prompted("deckEditionMode.firstCardToAdd", "ET_TUTOR_CARD_TAP_TO_ADD"));
            UICamera.Click(Prompted("deckEditionMode.firstCardInDeck", "ET_TUTOR_DECK_EDIT1"));
            Assert.True(Engine.RunUntil(() => Model.userSettings.GetValue("tc.deckEditionModeTutorial", null) == "1", 5));

            // Every card is offered until the first one gives the deck its faction.
            Assert.Equal(8, Cards(false).Length);
            UICamera.Click(Cards(false)[0].gameObject);
            Assert.Equal(new[] { 1, 2, 5, 7 }, Cards(false).Select(x => x.unitId));
            // Each index points into the offered list as it stands after the last click, since
            // Cards is read again every time.
            new[] { 0, 1, 1 }.ToList().ForEach(i => UICamera.Click(Cards(false)[i].gameObject));
            UICamera.Click(Named("tutor.deckEdit.deckSaveButton"));

            var deckButton = TestEngine.Field<DeckSelectionButton>(lobby, "deckButton");
            // The saved deck becomes the lobby's deck, with the knights' faction.
            Assert.True(Engine.RunUntil(() => decks.editDeckButton.activeSelf && deckButton.factionName.text == "ET_KNIGHTS", 5));
            Assert.False(decks.createDeckButton.activeSelf || TestEngine.Field<GameObject>(lobby, "createDeckButton").activeSelf);
            Assert.Equal(new[] { 1, 1, 2, 2 }, Units(test.user.decks.Single()));
            // The server marks the saved deck as correct.
            Assert.True((bool)test.user.decks[0]["isCorrect"]);
            // The new deck gets id 1 and becomes current.
            Assert.Equal(1, (int)test.user.profile["currentDeckId"]);
        }

        [Fact]
        public void Deck_lessons_end()
        {
            using var test = TwoDecks();
            var system = TestEngine.Initialized().tutorialSystem;
            // With the first-chest lesson marked done, the deck lesson can come next.
            TestEngine.Completed("explainFirstChest.content");
            // Shows the main menu again after that setting changed; the next line waits for the
            // deck lesson to play.
            Model.viewController.SetView(GameViews.MainMenu, true, false, null);
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("urgeSelectAnotherDeck"), 10));
            UICamera.Click(Named("tutor.deckSelect.button"));
            // The pick counts once the lesson waits for it, with the deck's button highlighted.
            var highlighted = TestEngine.Field<Transform>(TestEngine.Scene<Tutorial.TutorialExecutionContext>().View, "_highlightRoot");
            Assert.True(Engine.RunUntil(() => TutorialObject.GetTutorialObject("selectDeck.targetButton")?.transform.parent == highlighted, 5));
            UICamera.Click(Named("selectDeck.targetButton"));
            // Once the pick is made, the lobby battle lesson follows.
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("urgeLobbyBattle"), 10));
            // The deck lesson is stored as done in the user's settings.
            Assert.Equal("1", Model.userSettings.GetValue("tc.urgeSelectAnotherDeck", null));
        }
    }
}
