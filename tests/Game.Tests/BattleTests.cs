using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Battle;
using Battle.Match3;
using Components;
using Components.StartBattle;
using M3.AI;
using M3.AI.API;
using M3.Components;
using Model;
using Model.Impl.EventSystemEvents;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Battle;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using EShaderType = ExtShaderUISprite.EShaderType;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        private static IGameModel Model => Main.Game.GetModel();

        private static WinManager Manager => WinManager.instance;

        private static bool InBattle() => SceneManager.GetActiveScene().name == "Battle" && Model.viewController.current == GameViews.Battle;

        private static readonly List<string> Log = new List<string>();

        static BattleTests() => Application.logMessageReceived += (text, _, _) => Log.Add(text);

        // The main menu with a correct current deck and, unless not quick, quick battles, the data changed then.
        private static TestServer WithDeck(Action<JsonObject> change = null, bool quick = true)
        {
            var test = TestEngine.MainMenu(!quick ? change : data =>
            {
                var rules = data["battle"];
                rules["matchSeconds"] = 1.0;
                rules["unitsSeconds"] = 0.5;
                rules["match3Seconds"] = 1.0;
                rules["idleSeconds"] = 1.0;
                rules["botSeconds"] = 0.5;
                change?.Invoke(data);
            });
            Model.profileController.deckController.CreateDefaultDeck();
            Assert.True(Engine.RunUntil(() => Model.profileController.deckController.decks?.Length > 0, 5));
            return test;
        }

        private static M3.PointsPath Move(GameServer.User user) =>
            Solver.Solve(user.battle.field, new List<IList<Goal>> { new List<Goal>() }, new AISettings(10, 10, 5, 5), out _);

        private static void Start() => UICamera.Click(TutorialObject.GetTutorialObject("tutor.battle.button").gameObject);

        // Taps the object each frame until the lesson posts that step.
        private static void Tap(Func<GameObject> target, string step) => Assert.True(Engine.RunUntil(() =>
        {
            if (Log.Any(x => x.Contains("[Funnel] " + step + " (")))
                return true;
            var go = target();
            if (go)
                UICamera.Click(go);
            return false;
        }, 10), step);

        private static void Tap(string objectName, string step) => Tap(() => TutorialObject.GetTutorialObject(objectName)?.gameObject, step);

        // Once the lesson highlights the next-stage button, and so waits for the stage to change, the tap on it.
        private static void Next(string step)
        {
            var button = TutorialObject.GetTutorialObject("battle.nextStepBtn").transform;
            var view = TestEngine.Scene<Tutorial.TutorialExecutionContext>().View;
            Assert.True(Engine.RunUntil(() => button.parent == TestEngine.Field<Transform>(view, "_highlightRoot"), 10));
            Tap(() => button.gameObject, step);
        }

        private static GameObject Cell(UnitCardVisual[] cards, int i) => cards[i].transform.parent.gameObject;

        // The next-stage button in the user's units stage, if asked; then, once the field takes input, the user's move.
        private static void PlayMove(GameServer.User user, bool nextStage)
        {
            var battle = TestEngine.Scene<BattleModelEventsHandler>();
            var player = battle.GetComponent<AnimationPlayer>();
            if (nextStage)
            {
                Assert.True(Engine.RunUntil(() => battle.action == BattleAction.UnitChoose && !player.isRunning, 10));
                UICamera.Click(TutorialObject.GetTutorialObject("battle.nextStepBtn").gameObject);
            }
            Assert.True(Engine.RunUntil(() => battle.action == BattleAction.Match3Move && !player.isRunning, 5));
            var path = Move(user);
            TestEngine.Swipe(battle._driver, path);
        }

        [Fact]
        public void G8_BattleStart()
        {
            using var test = TestEngine.MainMenu();
            var button = Tutorial.Base.TutorialObject.GetTutorialObject("tutor.battle.button").gameObject;
            UICamera.Click(button);
            var box = (WndMessageBox)Manager.windows.Single();
            Assert.Equal("ET_NO_USER_DECKS", box.info.text);
            UICamera.Click(TestEngine.Child(box, "yes"));
            Assert.True(Engine.RunUntil(() => Model.profileController.deckController.decks?.Length > 0, 5));

            // The button hides while the request is in progress.
            UICamera.Click(button);
            Engine.RunFrame();
            Assert.False(button.activeSelf);
            Assert.True(Manager.IsWindowOpened(EWindowType.LookingForOpponent));
            Assert.True(Engine.RunUntil(InBattle, 5));
            Assert.False(Manager.IsWindowOpened(EWindowType.LookingForOpponent));
            Assert.Equal(1, Model.activeBattleRequest.activeBattleInfo.arena.id);
        }

        [Fact]
        public void G9_Match3Battle()
        {
            using var test = WithDeck(x => x["battle"]["tutorialSeconds"] = 0.5);
            var user = test.server.users.Values.Single();
            var errors = new List<string>();
            Application.LogCallback log = (text, _, type) =>
            {
                if (type != LogType.Log && type != LogType.Warning)
                    errors.Add(text);
            };
            Application.logMessageReceived += log;
            UICamera.Click(Tutorial.Base.TutorialObject.GetTutorialObject("tutor.battle.button").gameObject);
            Assert.True(Engine.RunUntil(() => InBattle() && TestEngine.Scene<TimerController>()._match3Component.Match3Driver.isInitialized, 5));
            var timers = TestEngine.Scene<TimerController>();
            var boards = TestEngine.Scene<BattleBoards>();
            var driver = timers._match3Component.Match3Driver;
            var player = timers._battleComponent.GetComponent<AnimationPlayer>();
            Assert.Equal("UNIT_APPRENTICE", boards._rowCards[1]._title.text);
            Assert.Equal("3 Blue", boards._rowCards[1].ColorDemands.PricePlace.text);

            // The turn's units stage ends with its timer; the user's move in the match-3 stage reaches the server, the
            // bot's turn is replayed.
            Assert.True(Engine.RunUntil(() => user.battle?.current == 0 && timers._view._units.gameObject.activeSelf, 5));
            PlayMove(user, false);
            Assert.True(Engine.RunUntil(() => user.battle.gems[0] == 3, 2));
            // The holes the move left fill from the server's state before the bot plays.
            var field = typeof(Match3Driver).GetField("_field", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(Engine.RunUntil(() => field.GetValue(driver).ToString() == user.battle.field.ToString(), 0.4f));
            Assert.True(Engine.RunUntil(() => user.battle.gems[1] == 3 && !player.isRunning, 5));

            // A turn let pass makes the next timers sped up: the are-you-here window opens, and the answer reaches the server.
            Assert.True(Engine.RunUntil(() => Manager.IsWindowOpened(EWindowType.AreYouHere), 8));
            Assert.True(user.battle.idle);
            UICamera.Click(TestEngine.Child(Manager.windows.Single(), "here"));
            Assert.True(Engine.RunUntil(() => !user.battle.idle, 2));

            // The battle ends with a finishBattle event, back in the main menu.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
            Assert.Null(Model.activeBattleRequest);
            Assert.Equal(user.profile["cups"].GetValue<int>(), Model.eventManager.GetEvent<FinishBattle>().parameters.GetInt("cups"));
            Application.logMessageReceived -= log;
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        [Fact]
        public void First_battle_teaches_a_match3_move_after_a_restart()
        {
            using var test = WithDeck();
            var user = test.server.users.Values.Single();
            TestEngine.Completed("explainMana", "explainUnitChooseFirst", "firstBattleChooseUnit", "explainNextButton");
            new BattleRequestor(Model).MakeRequest();

            // A restart in the units stage goes back to the battle in that stage, its row drawn; the next-stage button ends it.
            Assert.True(Engine.RunUntil(() => InBattle() && TestEngine.Scene<BattleModelEventsHandler>().action == BattleAction.UnitChoose, 5));
            var model = Model;
            Main.Game.RestartGame();
            Assert.True(Engine.RunUntil(() => Model != model && Model != null && InBattle()
                && TestEngine.Scene<BattleModelEventsHandler>().action == BattleAction.UnitChoose
                && TestEngine.Scene<BattleBoards>()._rowCards[1]._title.text == "UNIT_APPRENTICE", 10));
            UICamera.Click(TutorialObject.GetTutorialObject("battle.nextStepBtn").gameObject);

            // The user's first match-3 stage hints a path: the tutorial blocks every other cell.
            Assert.True(Engine.RunUntil(() => !Tutorial.Base.TutorialObject.GetTutorialObject("battle.settings").gameObject.activeSelf
                && TestEngine.Scene<BattleModelEventsHandler>().action == BattleAction.Match3Move
                && !TestEngine.Scene<TimerController>()._battleComponent.GetComponent<AnimationPlayer>().isRunning, 5));
            var timers = TestEngine.Scene<TimerController>();
            var driver = timers._match3Component.Match3Driver;
            var path = Move(user);
            var starts = 0;
            driver.OnMoveStart += _ => starts++;
            TestEngine.Swipe(driver, new[] { user.battle.field.cells.First(x => !path.Contains(x)) });
            Assert.Equal(0, starts);
            TestEngine.Swipe(driver, path);
            Assert.True(Engine.RunUntil(() => Model.userSettings.GetValue("tc.battleMakeExactMoveShow", null) == "1" && user.battle.gems[0] == 3, 3));
        }

        [Fact]
        public void First_battle_lessons_run_one_after_another()
        {
            using var test = WithDeck(quick: false);
            Log.Clear();
            Start();

            // Before the first turn, the mana shown going up.
            Tap("battle.hint.center", "b1.manaExplain");
            var boards = TestEngine.Scene<BattleBoards>();
            Assert.Equal("10", boards._mana.text);

            // The one card the mana pays for is chosen, its stats read and it is placed; then the mana and the gems it needs.
            Tap("battle.characterSelect.2", "b1.firstSelect");
            // The stats read for longer than another battle's units stage: the tutorial battle waits.
            Engine.RunUntil(() => false, (float)test.server.data["battle"]["unitsSeconds"]);
            var row = boards._rowCards;
            Assert.True(row[1]._selection.activeSelf);
            Assert.Equal((Color.red, Color.white), (row[0]._mana.color, row[1]._mana.color));
            Assert.Equal((EShaderType.GrayScale, EShaderType.Default), (row[0]._art.shaderType, row[1]._art.shaderType));
            Tap("battle.characterSelect.2", "b1.cardUI.twoArrows");
            Tap(() => Cell(boards._userCards, 0), "b1.cardPlaced");
            Assert.Equal("UNIT_APPRENTICE", boards._userCards[0]._title.text);
            Tap(() => Cell(boards._userCards, 0), "b1.manaDecreaseClick");
            Assert.Equal("3", boards._mana.text);
            Tap(() => Cell(boards._userCards, 0), "b1.needCollect3blue");

            // The card drawn in its place is chosen as the later turns' lesson shows; with nothing left to pay for, the next stage.
            Tap("battle.characterSelect.2", "b1.pickCard.1");
            Tap(() => Cell(boards._userCards, 1), "b1.placeCard.1");
            Next("b1.nextBtnPress.1");
            Assert.Equal("match3", test.user.battle.phase);
            Assert.Equal(new[] { 3, 1 }, test.user.battle.boards[0].Where(x => x["id"] != null).Select(x => (int)x["unitId"]));

            // The match-3 stage's lesson shows the move to make.
            Assert.True(Engine.RunUntil(() => Log.Any(x => x.StartsWith("[TS] start battleMakeExactMoveShow")), 5));
            var lessons = new[] { "explainMana", "explainUnitChooseFirst", "firstBattleChooseUnit", "explainNextButton", "battleMakeExactMove", "battleMakeExactMoveShow" };
            Assert.Equal(lessons, Log.Where(x => x.StartsWith("[TS] start ")).Select(x => x.Split(' ', ',')[2]).Where(lessons.Contains));

            // The move, the user's hero having no health left, ends the battle, a tutorial one and so won; the chest won is
            // ready within the tutorial's time, and its lesson urges the player to open it.
            test.user.battle.heroes[0] = 0;
            TestEngine.Swipe(TestEngine.Scene<BattleModelEventsHandler>()._driver, Move(test.user));
            Assert.True(Engine.RunUntil(() => Manager.GetActiveWindow() is UI.Windows.Match3.Wnd.WinLooseBattle.WinLooseBattleInfo, 10));
            UICamera.Click(TestEngine.Child(Manager.windows.Single(), "get"));
            Assert.True(Engine.RunUntil(() => Model.tutorialSystem.IsTutorialPlayedNow("explainFirstChest.urgeOpen"),
                (float)test.server.data["battle"]["tutorialChestSeconds"]));
            Assert.DoesNotContain(Log, x => x.Contains("Exception"));
        }

        // A third battle, which the user starts, on an all-blue field, with a long units stage; the deck is a sorcerer
        // (3 mana) and three apprentices (1 mana, Mass attack, 3 blue gems).
        private static TestServer Blue(Action<JsonObject> change = null) => WithDeck(data =>
        {
            data["profile"]["battles"] = 2;
            data["catalog"]["arenas"][0]["fieldColors"] = new JsonArray("Blue");
            data["collection"]["defaultDeck"] = new JsonObject { ["factionId"] = 2, ["units"] = new JsonArray(6, 3, 3, 3) };
            data["collection"]["startUnits"] = new JsonObject { ["3"] = 3, ["6"] = 1 };
            data["battle"]["unitsSeconds"] = 60.0;
            change?.Invoke(data);
        });

        [Fact]
        public void Placement_refused_for_want_of_mana_or_place()
        {
            using var test = Blue(x => x["battle"]["boardSize"] = 1);
            Start();
            var battle = test.user;
            Assert.True(Engine.RunUntil(() => InBattle() && TestEngine.Scene<BattleModelEventsHandler>().action == BattleAction.UnitChoose, 10));
            var boards = TestEngine.Scene<BattleBoards>();
            var row = boards._rowCards;

            // The sorcerer costs more than the 2 mana: a tap does not choose it, and the server refuses it all the same.
            Assert.True(Engine.RunUntil(() => row[0]._mana.color == Color.red, 2));
            UICamera.Click(Cell(row, 0));
            Assert.False(row[0]._selection.activeSelf);
            ((IBattleContext)Model.activeBattleRequest).PlaceCard(0, 0);

            // An apprentice is paid for; the next one is not chosen, as the board has no free cell.
            UICamera.Click(Cell(row, 1));
            UICamera.Click(Cell(boards._userCards, 0));
            Assert.True(Engine.RunUntil(() => boards._mana.text == "1", 5));
            Assert.Equal(3, (int)battle.battle.boards[0][0]["unitId"]);
            Assert.Equal(6, (int)battle.battle.rows[0][0]["unitId"]);
            UICamera.Click(Cell(row, 1));
            Assert.False(row[1]._selection.activeSelf);
        }

        [Fact]
        public void Attacks_lower_health_and_the_battle_ends_when_a_hero_has_none()
        {
            using var test = Blue(x => x["battle"]["heroHealth"] = 6);
            var user = test.user;
            Start();
            Assert.True(Engine.RunUntil(() => InBattle() && TestEngine.Scene<BattleModelEventsHandler>().action == BattleAction.UnitChoose, 10));
            var boards = TestEngine.Scene<BattleBoards>();

            // Two apprentices placed; the move's blue gems make both attack: the bot's board is empty, so its hero is hit.
            foreach (var i in new[] { 0, 1 })
            {
                UICamera.Click(Cell(boards._rowCards, 1));
                UICamera.Click(Cell(boards._userCards, i));
                Assert.True(Engine.RunUntil(() => boards._userCards[i].gameObject.activeSelf && boards._rowCards[1].gameObject.activeSelf, 2));
            }
            PlayMove(user, true);
            Assert.True(Engine.RunUntil(() => boards._opponentHealth.text == "2", 5));

            // The bot's apprentice hits back, a Mass attack on every unit and the hero, shown between the attack events.
            Assert.True(Engine.RunUntil(() => boards._userHealth.text == "4", 10));
            Assert.Equal(new[] { "2", "2", null }, boards._userCards.Select(x => x.gameObject.activeSelf ? x._health.text : null));
            Assert.Equal("1", Model.userSettings.GetValue("tc.FirstBigScreen.beforeAttack", null));

            // The next move leaves the bot's hero with no health: the battle is won.
            PlayMove(user, true);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
            Assert.Equal("win", Model.eventManager.GetEvent<FinishBattle>().parameters.GetString("resultBattle"));
        }

        [Fact]
        public void Second_battle_teaches_spells_and_the_hero_ability()
        {
            using var test = WithDeck(data =>
            {
                data["profile"]["battles"] = 1;
                data["battle"]["match3Seconds"] = 60.0;
            });
            // The card choice's lesson, which would follow the hero ability's, is over.
            TestEngine.Completed("FirstBigScreen.beforeAttack", "FirstBigScreen.afterAttack", "secondBattleChooseUnit");
            Log.Clear();
            Start();

            // A chest of the first slot, whose lessons wait for the lobby.
            Assert.True(Engine.RunUntil(InBattle, 5));
            test.server.AddEvent(test.user, "chestHourly", new JsonObject { ["state"] = "active", ["slot"] = 1, ["chestId"] = 1 },
                DateTime.UtcNow, DateTime.UtcNow.AddHours(1));

            // The bot starts; then the spell in the second slot of the user's row hits one of its units.
            Tap("battle.characterSelect.2", "b2.pickSpell");
            var boards = TestEngine.Scene<BattleBoards>();
            var bot = test.user.battle.boards[1];
            Tap(() => Cell(boards._opponentCards, 0), "b2.pickSpellTarget");
            // Each lesson over, its click blocker is off.
            var blocker = TestEngine.Field<GameObject>(TestEngine.Scene<Tutorial.TutorialExecutionContext>().View, "_clickBlocker");
            void Ended(string lesson)
            {
                Assert.True(Engine.RunUntil(() => !Model.tutorialSystem.IsTutorialPlayedNow(lesson), 3));
                Assert.False(blocker.activeSelf, lesson);
            }
            Ended("secondBattle.ExplainSpell.1");
            Assert.True(Engine.RunUntil(() => (int)bot[0]["health"] == 2, 2));

            // With nothing left to pay for, the next stage; the move's gems, explained once they have fallen, allow the hero
            // ability in the next turn.
            Next("b2.nextBtnPress.1");
            PlayMove(test.user, false);
            Tap("battle.match3Result", "b2.explainGemsForAbility");

            // The ability lights the bot's units, and the one picked is killed.
            Tap("battle.heroAbility", "b2.heroAbility.press");
            Assert.True(boards._opponentCards[1]._hint.activeSelf);
            Tap(() => Cell(boards._opponentCards, 1), "b2.heroAbility.pickTarget");
            Assert.True(Engine.RunUntil(() => test.user.battle.boards[1][1]["id"] == null && !boards._opponentCards[1].gameObject.activeSelf, 5));
            Ended("secondBattle.HeroAbility");
            Assert.DoesNotContain(Log, x => x.StartsWith("[TS] start explainFirstChest"));
        }

        [Fact]
        public void Requests_one_at_a_time_cancelled_or_refused()
        {
            using var test = WithDeck();
            var user = test.server.users.Values.Single();
            new BattleRequestor(Model).MakeRequest();
            Assert.Throws<InvalidOperationException>(() => new BattleRequestor(Model).MakeRequest());

            // Cancelled before the bot is found: no battle starts.
            UICamera.Click(TestEngine.Child(Manager.windows.Single(), "cancel"));
            Assert.Null(Model.activeBattleRequest);
            Assert.False(Engine.RunUntil(InBattle, 1));
            Assert.Null(user.battle);

            // With no correct current deck the server refuses: the request is cancelled and its window closes.
            user.profile["currentDeckId"] = 0;
            new BattleRequestor(Model).MakeRequest();
            Assert.True(Engine.RunUntil(() => !Manager.IsWindowOpened(EWindowType.LookingForOpponent), 2));
            Assert.Null(user.battle);
        }
    }
}
