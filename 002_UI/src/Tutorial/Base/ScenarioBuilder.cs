/*
 * Collects a lesson's steps; TutorialSystem calls each one, in order, on a fresh Scenario for
 * every run. Every builder method appends one step and returns the builder for chaining. Most
 * steps go through Do or Queue and only enqueue a coroutine on the view's behaviour, so nothing
 * touches the view until the scenario plays its queue. AppendStep instead hands the scenario
 * straight to the step. WaitForTrigger listens to TutorialEvents only while it waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tutorial.Base
{
    /// <summary>
    /// The ordered steps of a lesson, shared by all its runs. Each step queues its part on the scenario it is
    /// given; the built-in ones act on the context's view and on tutorial objects found by name.
    /// </summary>
    public class ScenarioBuilder
    {
        private readonly List<Action<Scenario>> _steps = new List<Action<Scenario>>();

        public IReadOnlyList<Action<Scenario>> steps
        {
            get { return _steps; }
        }

        /// <summary>
        /// OnStep runs while the run is being built, not at its place in the queue; anything it
        /// does directly happens before any queued action plays.
        /// </summary>
        public ScenarioBuilder AppendStep(ITutorialStep step) => Add(step.OnStep);
        public ScenarioBuilder ActivateClickBlocker() => Do(s => s.view.ActivateClickBlocker());
        public ScenarioBuilder DeactivateClickBlocker() => Do(s => s.view.DeactivateClickBlocker());
        public ScenarioBuilder ActivateBlackout() => Do(s => s.view.ActivateBlackout());
        public ScenarioBuilder DeactivateBlackout() => Do(s => s.view.DeactivateBlackout());
        public ScenarioBuilder AllocateHint(string hintName, string hintTemplate = null) => Do(s => s.view.AllocateHint(hintName, hintTemplate));
        public ScenarioBuilder FreeHint(string hintName) => Do(s => s.view.FreeHint(hintName));
        public ScenarioBuilder AllocateArrow(string arrowName) => Do(s => s.view.AllocateArrow(arrowName));
        public ScenarioBuilder FreeArrow(string arrowName) => Do(s => s.view.FreeArrow(arrowName));
        public ScenarioBuilder HideHint(string hintName) => Do(s => s.view.HideHint(hintName));
        public ScenarioBuilder HideArrow(string arrowName) => Do(s => s.view.HideArrow(arrowName));

        /// <summary>
        /// The text is a locale key; the parameters are built when the step runs.
        /// </summary>
        public ScenarioBuilder SetHintTextAndShow(string hintName, string textKey,
            Func<IDictionary<string, object>> parameters = null) =>
            Do(s => s.view.SetHintTextAndShow(hintName, textKey, parameters == null ? null : parameters()));

        /// <summary>
        /// The anchor is looked up when the action runs, so it must be in the scene by then, not
        /// when the builder is made.
        /// </summary>
        public ScenarioBuilder ShowHint(string hintName, string anchorObjectName) =>
            Do(s => s.view.ShowHint(hintName, Find(s, anchorObjectName).transform));

        public ScenarioBuilder ShowArrow(string arrowName, string anchorObjectName, float angle, float distanceFromCenter = 0) =>
            Do(s => s.view.ShowArrow(arrowName, Find(s, anchorObjectName).transform, angle, distanceFromCenter));

        /// <summary>
        /// onObject, if given, is called with the highlighted object.
        /// </summary>
        public ScenarioBuilder StartHighlight(string objectName, Action<TutorialObject> onObject = null) =>
            Do(s => Highlight(s, objectName, s.view.StartHighlight, onObject));

        public ScenarioBuilder StopHighlight(string objectName, Action<TutorialObject> onObject = null) =>
            Do(s => Highlight(s, objectName, s.view.StopHighlight, onObject));

        public ScenarioBuilder ActivateGameObject(string objectName) => Do(s => Find(s, objectName).gameObject.SetActive(true));
        public ScenarioBuilder DeactivateGameObject(string objectName) => Do(s => Find(s, objectName).gameObject.SetActive(false));
        /// <summary>
        /// This wait ignores cancellation and runs its full length.
        /// </summary>
        public ScenarioBuilder WaitForSeconds(float seconds) => Queue(s => Wait(seconds));

        /// <summary>
        /// Waits until the trigger fires (or the lesson is cancelled), then calls onTriggered and records stepId ("{0}" in
        /// it is the run's number).
        /// </summary>
        public ScenarioBuilder WaitForTrigger(IGameEventTriger trigger, string stepId = null, Action onTriggered = null) =>
            Queue(s => Wait(s, trigger, stepId, onTriggered));

        /// <summary>
        /// Goes through the system, which marks every registered lesson with that name.
        /// </summary>
        public ScenarioBuilder MarkAsCompletedTutorial(string tutorialName) =>
            Do(s => s.system.MarkTutorialAsCompleted(tutorialName));

        /// <summary>
        /// Funnel breadcrumbs get a "tutorial." prefix, e.g. PostFunnelStateWithSuccess("deck")
        /// posts "tutorial.deck.success".
        /// </summary>
        public ScenarioBuilder PostFunnelState(string state) => Do(s => Post("tutorial." + state));
        public ScenarioBuilder PostFunnelStateWithSuccess(string state) => Do(s => Post("tutorial." + state + ".success"));
        public ScenarioBuilder PostTutorialCompleteAnalytics() => Do(s => Post("tutorial.initialCompleted"));

        private ScenarioBuilder Add(Action<Scenario> step)
        {
            _steps.Add(step);
            return this;
        }

        /// <summary>
        /// The lambda defers creating the coroutine until the scenario's driver reaches this
        /// action.
        /// </summary>
        private ScenarioBuilder Queue(Func<Scenario, IEnumerator> play) => Add(s => s.AppendAction(s.view.behaviour, () => play(s)));

        /// <summary>
        /// The action runs when the coroutine is started, at its turn in the queue, and the
        /// coroutine ends without waiting a frame.
        /// </summary>
        private ScenarioBuilder Do(Action<Scenario> action) => Queue(s => Run(action, s));

        private static IEnumerator Run(Action<Scenario> action, Scenario scenario)
        {
            action(scenario);
            yield break;
        }

        private static IEnumerator Wait(float seconds)
        {
            yield return new UnityEngine.WaitForSeconds(seconds);
        }

        private static IEnumerator Wait(Scenario scenario, IGameEventTriger trigger, string stepId, Action onTriggered)
        {
            // Checked once before subscribing, so a state trigger that already holds passes at
            // once; an edge trigger needs a later event.
            var fired = TutorialEvents.Holds(trigger, () => trigger.IsFired(null, null));
            Action<string, object> check = (eventName, arg) =>
                fired = fired || TutorialEvents.Holds(trigger, () => trigger.IsFired(eventName, arg));
            TutorialEvents.OnEvent += check;
            try
            {
                while (!fired && !scenario.isCancelled)
                {
                    // Events arrive through the handler between frames; the loop only polls the
                    // flag.
                    yield return null;
                }
            }
            finally
            {
                TutorialEvents.OnEvent -= check;
            }

            // A cancelled wait skips the callback and the breadcrumb, but the queue still goes on
            // to the steps after it.
            if (fired)
            {
                onTriggered?.Invoke();
                if (stepId != null)
                {
                    // Posted without the "tutorial." prefix; "intro.{0}" on the third run posts
                    // "intro.3".
                    Post(string.Format(stepId, scenario.run));
                }
            }
        }

        private static void Post(string state)
        {
            Funnel.InitializationFunnel.PostBreadcrumb(state);
        }

        private static TutorialObject Find(Scenario scenario, string objectName) => scenario.context.GetTutorialObject(objectName);

        private static void Highlight(Scenario s, string objectName, Action<TutorialObject> change, Action<TutorialObject> onObject)
        {
            var target = Find(s, objectName);
            // change is the view's start or stop highlight, and onObject sees the object after
            // that change.
            change(target);
            onObject?.Invoke(target);
        }
    }
}
