using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using UI.Battle;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        private static IGameModel Model => Main.Game.GetModel();

        private static WinManager Manager => WinManager.instance;

        private static bool InBattle() => SceneManager.GetActiveScene().name == "Battle" && Model.viewController.current == GameViews.Battle;

        // The main menu with a correct current deck and quick battles.
        private static TestServer WithDeck()
        {
            var test = TestEngine.MainMenu(data =>
            {
                var rules = data["battle"];
                rules["matchSeconds"] = 1.0;
                rules["unitsSeconds"] = 0.5;
                rules["match3Seconds"] = 1.0;
                rules["idleSeconds"] = 1.0;
                rules["botSeconds"] = 0.5;
            });
            Model.profileController.deckController.CreateDefaultDeck();
            Assert.True(Engine.RunUntil(() => Model.profileController.deckController.decks?.Length > 0, 5));
            return test;
        }

        private static M3.PointsPath Move(GameServer.User user) =>
            Solver.Solve(user.battle.field, new List<IList<Goal>> { new List<Goal>() }, new AISettings(10, 10, 5, 5), out _);

        [Fact]
        public void G8_BattleStart()
        {
            using var test = TestEngine.MainMenu();
            var button = Tutorial.Base.TutorialObject.GetTutorialObject("tutor.battle.button").gameObject;
            UICamera.Click(button);
            var box = (WndMessageBox)Manager.windows.Single();
            Assert.Equal("ET_NO_USER_DECKS", box.info.text);
            box.Press(0);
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
            using var test = WithDeck();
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
            Assert.Equal("UNIT_SQUIRE", boards._userCards[0]._title.text);
            Assert.Equal("2", boards._opponentCards[2]._attack.text);

            // The user's move, once the turn's units timer shows, reaches the server; the bot's turn is replayed.
            Func<bool> userTurn = () => user.battle?.current == 0 && user.battle.phase == "units" && !player.isRunning;
            Assert.True(Engine.RunUntil(userTurn, 5));
            Assert.True(timers._view._units.gameObject.activeSelf);
            var path = Move(user);
            driver.FingerDown(path[0]);
            path.Skip(1).ToList().ForEach(driver.FingerMove);
            driver.FingerUp();
            Assert.True(Engine.RunUntil(() => user.battle.gems[0] == 3, 2));
            // The holes the move left fill from the server's state before the bot plays.
            var field = typeof(Match3Driver).GetField("_field", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(Engine.RunUntil(() => field.GetValue(driver).ToString() == user.battle.field.ToString(), 0.4f));
            Assert.True(Engine.RunUntil(() => user.battle.gems[1] == 3 && !player.isRunning, 5));

            // A turn let pass makes the next timers sped up: the are-you-here window opens, and the answer reaches the server.
            Assert.True(Engine.RunUntil(() => Manager.IsWindowOpened(EWindowType.AreYouHere), 8));
            Assert.True(user.battle.idle);
            ((WndAreYouHere)Manager.windows.Single()).IAmHere();
            Assert.True(Engine.RunUntil(() => !user.battle.idle, 2));

            // The battle ends with a finishBattle event, back in the main menu.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10));
            Assert.Null(Model.activeBattleRequest);
            Assert.Equal(user.profile["cups"].GetValue<int>(), Model.eventManager.GetEvent<FinishBattle>().parameters.GetInt("cups"));
            Application.logMessageReceived -= log;
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        [Fact]
        public void First_battle_teaches_a_match3_move()
        {
            using var test = WithDeck();
            var user = test.server.users.Values.Single();
            new BattleRequestor(Model).MakeRequest();

            // The user's first state hints a path: the tutorial blocks every other cell.
            Assert.True(Engine.RunUntil(() => InBattle() && !Tutorial.Base.TutorialObject.GetTutorialObject("battle.settings").gameObject.activeSelf
                && user.battle.phase == "units" && !TestEngine.Scene<TimerController>()._battleComponent.GetComponent<AnimationPlayer>().isRunning, 5));
            var timers = TestEngine.Scene<TimerController>();
            var driver = timers._match3Component.Match3Driver;
            var path = Move(user);
            var starts = 0;
            driver.OnMoveStart += _ => starts++;
            driver.FingerDown(user.battle.field.cells.First(x => !path.Contains(x)));
            Assert.Equal(0, starts);
            driver.FingerDown(path[0]);
            path.Skip(1).ToList().ForEach(driver.FingerMove);
            driver.FingerUp();
            Assert.True(Engine.RunUntil(() => Model.userSettings.GetValue("tc.battleMakeExactMoveShow", null) == "1" && user.battle.gems[0] == 3, 3));

            // A restart mid-battle goes back to the battle.
            var model = Model;
            Main.Game.RestartGame();
            Assert.True(Engine.RunUntil(() => Model != model && Model != null && InBattle(), 10));
            // The scene's end, which the engine's reset skips, clears the tutorial's battle.
            Tutorial.Base.TutorialEvents.Raise(Tutorial.Base.TutorialEvents.Battle);
        }

        [Fact]
        public void Requests_one_at_a_time_cancelled_or_refused()
        {
            using var test = WithDeck();
            var user = test.server.users.Values.Single();
            new BattleRequestor(Model).MakeRequest();
            Assert.Throws<InvalidOperationException>(() => new BattleRequestor(Model).MakeRequest());

            // Cancelled before the bot is found: no battle starts.
            ((LookingForOpponentWindow)Manager.windows.Single()).Cancel();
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
