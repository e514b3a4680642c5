using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Tutorial;
using Tutorial.Base;
using NorleTia.WinSystem;
using Tutorial.EventTriggers;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void G10_Tutorials()
        {
            using var test = TestEngine.MainMenu();
            var model = TestEngine.Initialized();
            var system = model.tutorialSystem;
            var context = TestEngine.Scene<TutorialExecutionContext>();
            var view = context.View;
            Assert.False(TestEngine.Field<GameObject>(view, "_clickBlocker").activeSelf); // no lesson yet
            var hintAt = TutorialObject.GetTutorialObject("chests.slot0.hint").transform;
            var arrowAt = TutorialObject.GetTutorialObject("chests.slot0.arrow").transform;
            hintAt.position = new Vector3(2, 1, 0);
            arrowAt.position = new Vector3(3, 1, 0);

            // The new player's surplus cards start their lesson in the main menu with no tap; on the collection tab it ends.
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("dustDes.toNextScreen"), 3));
            Tutorial.Script.CanDisenchantCard.MarkAsComplete();
            UICamera.Click(TutorialObject.GetTutorialObject("lobby.tab.collections.btn").gameObject);

            // An idle chest in the first slot starts the first chest lesson: hint and arrow over the named objects, the
            // slot highlighted.
            var user = test.user;
            var chest = test.server.AddEvent(user, "chestHourly", new System.Text.Json.Nodes.JsonObject
                { ["state"] = "idle", ["slot"] = 1, ["chestId"] = 1 }, DateTime.UtcNow, DateTime.UtcNow.AddHours(1));
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainFirstChest.startOpen"), 3));
            Engine.RunFrames(3);
            var hint = TestEngine.Field<Dictionary<string, TutorialHintView>>(view, "_hints")["defaultHint"];
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal(hintAt.position, hint.transform.position);
            var arrow = view.GetArrowTransform("defaultArrow");
            Assert.Equal(arrowAt.position, arrow.position);
            view.ShowArrow("defaultArrow", arrowAt, 90, 1); // at 90 degrees, set off to the side of its target
            Assert.Equal(arrowAt.position.x + 1, arrow.position.x, 3);
            Assert.Equal(arrowAt.position.y, arrow.position.y, 3);
            var slot = TutorialObject.GetTutorialObject("chests.slot0").transform;
            Assert.Equal(TestEngine.Field<Transform>(view, "_highlightRoot"), slot.parent);

            // A click hides the arrow; once the chest is active, the next lesson takes over and the first is stored as done.
            UICamera.Click(slot.gameObject);
            Assert.True(Engine.RunUntil(() => !arrow.gameObject.activeSelf, 2));
            chest["parameters"]["state"] = "active";
            test.server.PushEvents(user, new[] { chest });
            Assert.True(Engine.RunUntil(() => system.IsTutorialPlayedNow("explainFirstChest.waitForReady"), 3));
            Assert.True(Engine.RunUntil(() => (string)user.settings["tc.explainFirstChest.startOpen"] == "1" && user.startedTutorials.Count == 3, 3));

            // The tutor prize: the epic card chosen goes to the server, and the step ends with the message box.
            var scenario = new Scenario(context, system, 1);
            new Tutorial.TutorPrize.ShowTutorPrizeWindow().OnStep(scenario);
            scenario.Play();
            var windows = WinManager.instance.windows;
            UICamera.Click(TestEngine.Child(windows.Single(), "8"));
            Assert.True(Engine.RunUntil(() => windows.Count == 1 && windows[0] is WndMessageBox, 3));
            UICamera.Click(TestEngine.Child(windows[0], "close"));
            Assert.True(Engine.RunUntil(() => scenario.isOver, 2));
            Assert.Equal(1, user.units[8]);
            Assert.Equal("1", model.userSettings.GetValue("tc.congratsAfterTutor", null));

            // A choice that gets no answer ends the step all the same.
            scenario = new Scenario(context, system, 2);
            new Tutorial.TutorPrize.ShowTutorPrizeWindow().OnStep(scenario);
            scenario.Play();
            ((IDisposable)model.communicator).Dispose();
            UICamera.Click(TestEngine.Child(windows.Single(), "8"));
            Assert.True(Engine.RunUntil(() => scenario.isOver, 2));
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
            var context = new GameObject("tutorial").AddComponent<TutorialExecutionContext>();
            context.View = Host.Scenes.Build<TutorialView>();
            context.Player = context.gameObject.AddComponent<M3.Components.AnimationPlayer>();
            system.SetupExecutionContext(context);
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

            // An urgent lesson cancels a cancellable one, which ends at once. A state that fired meanwhile but no longer holds
            // when its lesson's turn comes does not start it.
            Raise(system, "long");
            Assert.True(system.IsTutorialPlayedNow("long"));
            state = false;
            Raise(system, "other");
            state = true;
            Raise(system, "other");
            state = false;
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
