/*
 * Drives the lobby's chest slots, chest windows and battle-result screens end to end. Each test
 * opens a TestEngine main menu against a test server whose data it may change first. It then has
 * the server finish battles or add events, and runs frames until the lobby's windows, slots and
 * event list reach the expected state. The private helpers read the lobby's slots and collection
 * counts through TestEngine's scene and private-field lookups. Every wait goes through
 * Engine.RunUntil with a bound in seconds, and its result is asserted.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Model.Events;
using Model.Impl.EventSystemEvents;
using Model.Impl.Chest;
using NorleTia.WinSystem;
using UI.Chest;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.NewArena;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.RateUs;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using Xunit;
using Node = System.Text.Json.Nodes.JsonObject;

namespace Game.Tests
{
    public class ChestTests
    {
        private static WinManager Manager => WinManager.instance;

        /// <summary>
        /// Read through Main.Game.GetModel() on each access, so it always uses the model current at
        /// that moment.
        /// </summary>
        private static IEventManager Events => Main.Game.GetModel().eventManager;

        // The main menu's chest controller and its slots.
        private static (LobbyChestController, LobbyChestSlot[]) Lobby()
        {
            var lobby = TestEngine.Scene<LobbyChestController>();
            // Only LobbyChestSlot entries of the private chests list are kept, in the list's
            // order, so index 0 is the first such slot and any other LobbyChestSlotBase kind is
            // skipped.
            return (lobby, TestEngine.Field<System.Collections.Generic.List<LobbyChestSlotBase>>(lobby, "chests").OfType<LobbyChestSlot>().ToArray());
        }

        // The cards that the collection's page shows.
        private static int Collected() => TestEngine.Scene<UI.Lobby.LobbyScreen>().collectionsController.scrollItem.grid
            .GetComponentsInChildren<UI.Collection.CollectionCard>().Sum(x => int.Parse(x.count.text.Split('/')[0]));

        /// <summary>
        /// True only when each configured visual is active exactly when its type is the one asked
        /// for; for Silver, the silver object must be on and every other one off. An empty config
        /// also gives true.
        /// </summary>
        private static bool Shows(LobbyChestSlot slot, ChestVisualTypes type) => slot.chestVisual.config.All(x => x.chest.activeSelf == (x.type == type));

        private static WinLooseBattleInfo BattleResult()
        {
            // The active window entry itself is tested as a WinLooseBattleInfo, and the same
            // object is returned cast.
            Assert.True(Engine.RunUntil(() => Manager.GetActiveWindow() is WinLooseBattleInfo, 5));
            return (WinLooseBattleInfo)Manager.GetActiveWindow();
        }

        [Fact]
        public void G3_ServerEvents()
        {
            using var test = TestEngine.MainMenu(x =>
            {
                x["profile"]["cups"] = 390;
                // With rate-us set to follow one win, the single win below is enough to raise the
                // prompt.
                x["rateUs"]["afterWins"] = 1;
            });
            var (lobby, _) = Lobby();
            test.server.FinishBattle(test.user, true);

            // The lobby shows the result, the new arena and the rate-us prompt; each answer acknowledges its event.
            Assert.True(Engine.RunUntil(() => Manager.windows.OfType<RateUsWindow>().Any() && Manager.windows.OfType<NewArenaWindow>().Any(), 5));
            var info = (WinLooseBattleInfo)Manager.windows.OfType<WndWinLooseBattle>().Single().info;
            // Comparing one eight-field tuple checks every figure of the result at once, and a
            // mismatch reports the whole tuple.
            Assert.Equal((true, 30, ChestVisualTypes.Wooden, "ARENA_2", "ARENA_3", 20, 800, 0.05f),
                (info.IsVictory, info.CupsEarned, info.ChestVisualType, info.CurrentArenaName, info.NextArenaName, info.Cups, info.CupsNeededToNextArena,
                    info.CupsProgressBar));
            // The win takes the profile from 390 cups into arena 2, the arena the new-arena window
            // names.
            Assert.Equal(2, Main.Game.GetModel().profileController.profile.arenaId);
            var newArena = Manager.windows.OfType<NewArenaWindow>().Single();
            Assert.Equal(new[] { "ARENA_2", "Purple", "UNIT_KNIGHT", "UNIT_SORCERER" }, TestEngine.Labels(newArena));
            UICamera.Click(TestEngine.Child(newArena, "ok"));
            Assert.True(Engine.RunUntil(() => Events.GetEvent<NewArena>() == null, 5));
            var rateUs = Manager.windows.OfType<RateUsWindow>().Single();
            // The prompt is at its first stage, asking to rate, with ET_RATE as its only label.
            Assert.Equal((1, RateUsEvent.Action.Rate, "ET_RATE"), (rateUs.info.stage, rateUs.info.type, TestEngine.Labels(rateUs).Single()));
            UICamera.Click(TestEngine.Child(rateUs, "no"));
            Assert.True(Engine.RunUntil(() => Events.GetEvent<RateUsEvent>() == null, 5));

            // Get acknowledges the result, then the won chest drops into its slot once no window is open.
            var animator = TestEngine.Field<Animator>(lobby, "animator");
            // Single holds here because the new-arena and rate-us windows are already answered,
            // leaving only the result window.
            UICamera.Click(TestEngine.Child(Manager.windows.Single(), "get"));
            Assert.True(Engine.RunUntil(() => Events.GetEvent<FinishBattle>() == null && animator.GetBool("chestDrop"), 5));
            // The chest goes into the first slot.
            Assert.Equal(1, animator.GetInteger("chestNumber"));
        }

        [Fact]
        public void G5_Chests()
        {
            // The wooden chest holds only cards of the first faction, whose page the collection shows.
            using var test = TestEngine.MainMenu(x =>
            {
                // A one-second unlock lets the wooden chest be ready within the test's waits.
                x["catalog"]["chestPrototypes"][0]["unlockSeconds"] = 1;
                x["catalog"]["units"][2]["arenaId"] = 2;
                x["catalog"]["units"][3]["arenaId"] = 2;
            });
            var user = test.user;
            var (_, slots) = Lobby();
            test.server.FinishBattle(user, true);
            // Two wins fill two slots: a wooden chest in the first and a silver one in the second.
            test.server.FinishBattle(user, true);

            // The wooden chest unlocks first; the silver one waits in its slot with its unlock time.
            Assert.True(Engine.RunUntil(() => slots[1].WaitLabel.text == "3h", 5));
            Assert.True(Shows(slots[1], ChestVisualTypes.Silver) && slots[1].WaitGameObject.activeSelf);
            Assert.Equal("Arena 1", slots[1].ArenaLabel.text);
            // The wooden slot counts as ready when its remaining-time object is hidden and its
            // open object is shown.
            Assert.True(Engine.RunUntil(() => Shows(slots[0], ChestVisualTypes.Wooden) && !slots[0].RemainingGameObject.activeSelf && slots[0].OpenGameObject.activeSelf, 5));

            UICamera.Click(slots[0].gameObject);
            var window = Manager.windows.OfType<OpenChestWindow>().Single();
            Assert.Equal(ChestVisualTypes.Wooden, window.info.chestVisual);
            // The content arrives from the server after the window opens, so the counts are read
            // only once it is set.
            Assert.True(Engine.RunUntil(() => window.info.content != null, 5));
            Assert.Equal(3, window.info.content.Contents.Sum(x => x.Count));
            // Opening leaves the slot showing its empty container.
            Assert.True(slots[0].chestVisual.emptyContainer.activeSelf && !slots[0].OpenGameObject.activeSelf);

            // Then the silver one unlocks, its timer running.
            Assert.True(Engine.RunUntil(() => slots[1].RemainingLabel.text == "2h 59m", 5));
            Assert.True(slots[1].RemainingGameObject.activeSelf && !slots[1].WaitGameObject.activeSelf);

            // The cards collected reach the collection's page.
            var cards = Collected();
            UICamera.Click(TestEngine.Child(window, "get"));
            Assert.True(Engine.RunUntil(() => Collected() == cards + 3, 5));
        }

        [Fact]
        public void Daily_bonus_slot_shows_its_chests_and_opens_a_ready_one()
        {
            // A one-second unlock makes both daily chests ready soon after the lobby opens.
            using var test = TestEngine.MainMenu(x => x["catalog"]["chestPrototypes"][0]["unlockSeconds"] = 1);
            var slot = TestEngine.Scene<LobbyChestTimedSlot>();
            // Select is lazy, so each call to Shown looks up both views' _enabled objects again
            // and reads their current state.
            var views = new[] {"_firstChest", "_secondChest"}.Select(x => TestEngine.Field<GameObject>(TestEngine.Field<DailyBonusChestView>(slot, x), "_enabled"));
            bool Shown(params bool[] enabled) => views.Select(x => x.activeSelf).SequenceEqual(enabled);

            // Both chests ready: both views on. One opened: a new chest unlocks in its slot, and only the first view is on.
            Assert.True(Engine.RunUntil(() => Shown(true, true) && slot.OpenGameObject.activeSelf, 5));
            UICamera.Click(slot.gameObject);
            var window = Manager.windows.OfType<OpenChestWindow>().Single();
            // Opening one chest turns the second view off at once; it comes back on when the next
            // chest unlocks.
            Assert.True(Engine.RunUntil(() => window.info.content != null && Shown(true, false), 5));
            Assert.True(Engine.RunUntil(() => Shown(true, true), 5));
        }

        [Fact]
        public void Chest_content_rejects_unknown_ids_and_stacks_cards()
        {
            using var test = TestEngine.MainMenu();
            var changes = 0;
            // Counts change notifications, and the wait below expects one change for each of the
            // five events added.
            Events.OnEventsChanged += () => changes++;
            var now = DateTime.UtcNow;
            // Chest 99 and card 99 are unknown ids, and the gems bonus names card 0. The two card
            // bonuses (card 2 twice, card 1 once) are the ones expected to survive.
            foreach (var (chestId, bonus) in new[] {(99, "card 1 1"), (1, "card 99 1"), (1, "gems 0 5"), (1, "card 2 2"), (1, "card 1 1")})
            {
                var b = bonus.Split(' ');
                var node = new Node {["res"] = b[0], ["cardId"] = int.Parse(b[1]), ["amount"] = int.Parse(b[2]), ["isNovelty"] = true};
                test.server.AddEvent(test.user, "chestContent", new Node {["chestId"] = chestId, ["bonuses"] = new JsonArray(node)}, now, now);
            }
            Assert.True(Engine.RunUntil(() => changes == 5, 5));
            // Single asserts that each kept event holds exactly one content entry.
            var contents = Events.GetEvents<ChestContentEvent>().Select(x => x.chestInfo.Contents.Single()).ToArray();
            // Only the two card events remain. An amount of 2 becomes ManyCards and an amount of 1
            // a plain Card, and the three other events give no content.
            Assert.Equal(new[] {(ChestContentTypes.ManyCards, 2, 2), (ChestContentTypes.Card, 1, 1)}, contents.Select(x => (x.ChestContentType, x.Count, x.Card.id)));
        }

        [Fact]
        public void Lost_battle_on_the_last_arena_fills_the_cups_bar()
        {
            using var test = TestEngine.MainMenu(x =>
            {
                x["profile"]["cups"] = 900;
                // Arena 3 is set as the profile's arena, and the result below treats it as the
                // last one.
                x["profile"]["arenaId"] = 3;
            });
            test.server.FinishBattle(test.user, false);
            var info = BattleResult();
            // A loss costs 20 cups. On the last arena, both arena names are ARENA_3 and the
            // progress bar is full at 1.
            Assert.Equal((false, -20, true, true, 1f, 80, 800, "ARENA_3", "ARENA_3"),
                (info.IsVictory, info.CupsEarned, info.IsChestSlotsNotAvailable, info.IsLastArena, info.CupsProgressBar, info.Cups,
                    info.CupsNeededToNextArena, info.CurrentArenaName, info.NextArenaName));
        }

        [Fact]
        public void Idle_slot_hint_offers_paid_opening_at_its_price()
        {
            // Two hard currency: enough for the cheaper unlock below but not the dearer one.
            using var test = TestEngine.MainMenu(x => x["profile"]["moneyHard"] = 2);
            var user = test.user;
            var (_, slots) = Lobby();
            // The first chest's lessons, which keep its hints up, are over.
            TestEngine.Completed("explainFirstChest.startOpen", "explainFirstChest.waitForReady");
            var now = DateTime.UtcNow;
            test.server.AddEvent(user, "chestBattle", new Node(), now, now.AddHours(1));
            test.server.FinishBattle(user, true);
            test.server.FinishBattle(user, true);
            // Both won chests are in place once the second slot shows its 3h wait.
            Assert.True(Engine.RunUntil(() => slots[1].WaitLabel.text == "3h", 5));

            // A running unlock is priced by its time left; an idle chest by its whole unlock time.
            UICamera.Click(slots[0].gameObject);
            UICamera.Click(slots[1].gameObject);
            // One frame lets both tapped slots build their hints before they are read.
            Engine.RunFrame();
            var hints = slots.Take(2).Select(x => x.hintPlaceholder.GetComponentInChildren<LobbyChestHint>()).ToArray();
            // The first slot's running unlock costs 2, and the idle second slot costs 18 for its
            // whole unlock time.
            Assert.Equal(new[] {"2", "18"}, hints.Select(x => x.hintContent.openPayValue.text));
            Assert.True(hints[1].hintContent.openPayButton.activeSelf);

            // Funds equal to the price pay for it.
            UICamera.Click(hints[0].hintContent.openPayButton);
            // Paying 2 out of exactly 2 succeeds, so no message box is the newest window.
            Assert.IsNotType<WndMessageBox>(Manager.windows[^1]);
            UICamera.Click(hints[1].hintContent.openPayButton);
            // The money is now spent, so the 18 price opens the not-enough message instead.
            Assert.Equal("ET_NO_ENOUGH_GOLD", ((WndMessageBox)Manager.windows[^1]).info.text);
            // The hint objects are destroyed, which Unity's == null reports, within three seconds.
            Assert.True(Engine.RunUntil(() => hints[0] == null && hints[1] == null, 3));
        }
    }
}
