using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Tutorial;
using Tutorial.Base;
using NorleTia.WinSystem;
using Tutorial.EventTriggers;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        internal static TutorialObject Mark(string name, float x = 0)
        {
            var mark = new GameObject(name).AddComponent<TutorialObject>();
            mark.objectName = name;
            mark.transform.position = new Vector3(x, 1, 0);
            return mark;
        }

        internal static TutorialExecutionContext Context(Components.GameModelProvider model)
        {
            var context = new GameObject("tutorial").AddComponent<TutorialExecutionContext>();
            context.View = TestEngine.Build<TutorialView>();
            context.Player = context.gameObject.AddComponent<M3.Components.AnimationPlayer>();
            context.Model = model;
            return context;
        }

        private static ITutorialBattle Battle(params string[] hints) => Fake.Of<ITutorialBattle>(new
        {
            isTutorialTurn = true,
            hints,
            action = BattleAction.None,
            chooseRow = new (UnitType?, bool)[0],
        });

        [Fact]
        public void G10_Tutorials()
        {
            using var test = TestEngine.MainMenu();
            var model = TestEngine.Initialized();
            var settings = Mark("battle.settings");
            var center = Mark("battle.hint.center", 2);
            var mana = Mark("battle.player.mana", 3);
            var context = Context(TestEngine.Provider());
            var view = context.View;
            Engine.RunFrames(3);

            // A first-battle state raised by the battle starts "explainMana": hint and arrow over the named objects.
            var battle = Battle("tutorialBattle1");
            TutorialEvents.Raise(TutorialEvents.Battle, battle);
            var system = model.tutorialSystem;
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainMana"), 1));
            var calls = Fake.Calls(battle).calls;
            Assert.True(Engine.RunUntil(() => calls.Any(x => x.name == "SetManaValue" && (int)x.args[0] == 10), 3));
            var hint = TestEngine.Field<Dictionary<string, TutorialHintView>>(view, "_hints")["defaultHint"];
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal(center.transform.position, hint.transform.position);
            Assert.Equal(mana.transform.position, view.GetArrowTransform("defaultArrow").position);
            view.ShowArrow("defaultArrow", mana.transform, 90, 1); // at 90 degrees, set off to the side of its target
            Assert.Equal(mana.transform.position.x + 1, view.GetArrowTransform("defaultArrow").position.x, 3);
            Assert.Equal(mana.transform.position.y, view.GetArrowTransform("defaultArrow").position.y, 3);
            Assert.False(settings.gameObject.activeSelf);
            Assert.Equal("1", model.userSettings.GetValue("tc.explainMana", null));

            // It waits for a click, then clears what it showed.
            Engine.RunFrames(10);
            Assert.True(system.IsTutorialPlayedNow("explainMana"));
            UICamera.onClick(settings.gameObject);
            Assert.True(Engine.RunUntil(() => !system.IsTutorialPlayedNow("explainMana"), 2));
            Assert.Throws<KeyNotFoundException>(() => view.GetArrowTransform("defaultArrow"));
            var user = test.user;
            Assert.True(Engine.RunUntil(() =>
                (string)user.settings["tc.explainMana"] == "1" && user.startedTutorials.Count == 1, 3));

            // Completed, it does not start again.
            TutorialEvents.Raise(TutorialEvents.Battle, Battle("tutorialBattle1"));
            Engine.RunFrames(5);
            Assert.False(system.IsTutorialPlayedNow("explainMana"));
            TutorialEvents.Raise(TutorialEvents.Battle);

            // The tutor prize: the epic card chosen goes to the server, and the step ends with the message box.
            var scenario = new Scenario(context, system, 1);
            new Tutorial.TutorPrize.ShowTutorPrizeWindow().OnStep(scenario);
            scenario.Play();
            var windows = WinManager.instance.windows;
            ((WndSelectFaction)windows.Single()).Select(8);
            Assert.True(Engine.RunUntil(() => windows.Count == 1 && windows[0] is WndMessageBox, 3));
            ((WndMessageBox)windows[0]).Press(0);
            Assert.True(Engine.RunUntil(() => scenario.isOver, 2));
            Assert.Equal(1, user.units[8]);
            Assert.Equal("1", model.userSettings.GetValue("tc.congratsAfterTutor", null));
        }

        [Fact]
        public void Chest_lessons_follow_the_chest_state()
        {
            using var test = TestEngine.MainMenu();
            var system = TestEngine.Initialized().tutorialSystem;
            new[] { "chests.slot0", "chests.slot0.hint", "chests.slot0.arrow" }.ToList().ForEach(x => Mark(x));
            var provider = TestEngine.Provider();
            Context(provider);
            Engine.RunFrames(3);

            // An idle chest in the first slot starts the first lesson; once the chest is active, the next takes over.
            var user = test.user;
            var chest = test.server.AddEvent(user, "chestHourly", new System.Text.Json.Nodes.JsonObject
                { ["state"] = "idle", ["slot"] = 1, ["chestId"] = 1 }, DateTime.UtcNow, DateTime.UtcNow.AddHours(1));
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainFirstChest.startOpen"), 3));
            UICamera.onClick(provider.gameObject);
            chest["parameters"]["state"] = "active";
            test.server.PushEvents(user, new[] { chest });
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainFirstChest.waitForReady"), 3));
            Assert.Equal("1", Main.Game.GetModel().userSettings.GetValue("tc.explainFirstChest.startOpen", null));
        }

        /// <summary>
        /// A system of these templates on a model with in-memory settings, in a context on the frame loop; started
        /// lists the index of each template as it starts.
        /// </summary>
        private static TutorialSystem<IGameModel> Lessons(List<int> started, params TutorialTemplate[] templates)
        {
            TestEngine.Fresh();
            var values = new Dictionary<string, string>();
            var model = Fake.Of<IGameModel>(new
            {
                userSettings = Fake.Of<IUserSettings>(new
                {
                    GetValue = (Func<string, string, string>)((key, value) => values.GetValueOrDefault(key, value)),
                    SetValue = (Action<string, string>)((key, value) => values[key] = value),
                }),
                communicator = Fake.Of<ICommunicator>(new
                {
                    Send = (Action<string, object>)((method, p) =>
                        started.Add((int)p.GetType().GetProperty("id").GetValue(p))),
                }),
                viewController = Fake.Of<IViewController>(),
                eventManager = Fake.Of<Model.Events.IEventManager>(),
            });
            var system = new TutorialSystem<IGameModel>();
            templates.ToList().ForEach(system.RegisterTutorial);
            system.Initialize(model);
            system.SetupExecutionContext(Context(null));
            system.StartTrackEvents();
            return system;
        }

        private static void Raise(TutorialSystem<IGameModel> system, string eventName)
        {
            Main.Game.TriggerTutorialEvent(eventName);
            for (var i = 0; i < 3; i++)
            {
                system.Update();
                Engine.RunFrame();
            }
        }

        private static TutorialTemplate Waiting(string name, int priority, bool substitute = false) =>
            new TutorialTemplate(name, new WhenTutorialEvent("go"),
                new ScenarioBuilder().WaitForTrigger(new WhenTutorialEvent("next")).MarkAsCompletedTutorial(name),
                priority, substitute);

        [Fact]
        public void Priority_substitution_and_completion()
        {
            var started = new List<int>();
            var system = Lessons(started, Waiting("low", 1), Waiting("high", 5), Waiting("sub", 3, true),
                Waiting("same", 5));

            // The highest priority first, equal ones in registration order; "sub" keeps "low" out.
            Raise(system, "go");
            Assert.Equal(new[] { 1 }, started);
            Raise(system, "next");
            Raise(system, "next");
            Raise(system, "next");
            Raise(system, "next");
            Assert.Equal(new[] { 1, 3, 2 }, started);
            Assert.False(system.IsTutorialPlayedNow("low"));

            // Completed ones do not start again.
            Raise(system, "go");
            Assert.Equal(new[] { 1, 3, 2, 0 }, started);
            Raise(system, "go");
            Assert.Equal(4, started.Count);
            system.Dispose();
        }

        [Fact]
        public void Step_limit_state_triggers_and_cancelling()
        {
            var started = new List<int>();
            var state = true;
            var system = Lessons(started,
                new TutorialTemplate("limited", new WhenTutorialEvent("limited"), new ScenarioBuilder(),
                    globalStepLimit: 2),
                new TutorialTemplate("state", new TutorialStateTrigger(() => state), new ScenarioBuilder()),
                new TutorialTemplate("long", new WhenTutorialEvent("long"),
                    new ScenarioBuilder().WaitForTrigger(new WhenTutorialEvent("never")), cancellable: true),
                new TutorialTemplate("urgent", new WhenTutorialEvent("urgent"), new ScenarioBuilder())
                {
                    urgentStart = true
                });

            // A state that holds when tracking starts starts its lesson once, however many events follow.
            Raise(system, "limited");
            Raise(system, "limited");
            Raise(system, "limited");
            Assert.Equal(new[] { 0, 1, 0 }, started);
            state = false;
            Raise(system, "other");
            state = true;
            Raise(system, "other");
            Assert.Equal(new[] { 0, 1, 0, 1 }, started);

            // An urgent lesson cancels a cancellable one, which ends at once.
            Raise(system, "long");
            Assert.True(system.IsTutorialPlayedNow("long"));
            Raise(system, "urgent");
            Assert.Equal(new[] { 0, 1, 0, 1, 2, 3 }, started);

            // After Dispose the system is safe to call and starts nothing.
            Raise(system, "long");
            system.Dispose();
            system.Update();
            system.StopTrackEvents();
            system.DropPendedTutorials();
            system.SetupExecutionContext(null);
            system.Shutdown();
            Raise(system, "urgent");
            Assert.False(system.IsTutorialPlayedNow("long"));
            Assert.Equal(7, started.Count);
        }
    }
}
