using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using NorleTia.WinSystem;
using UI.Windows.Match3;
using UnityEngine;

namespace Tutorial.Base
{
    /// <summary>
    /// Holds the registered lessons of one model, starts them when their triggers fire and runs their scenarios
    /// in the scene's execution context, one at a time.
    /// </summary>
    public class TutorialSystem<T> : ITutorialSystem, IDisposable
    {
        private readonly List<ITutorialTemplate<T>> _templates = new List<ITutorialTemplate<T>>();
        private readonly List<ITutorial> _tutorials = new List<ITutorial>();
        private readonly List<ITutorial> _pended = new List<ITutorial>();
        private readonly HashSet<ITutorial> _held = new HashSet<ITutorial>();
        private readonly Dictionary<ITutorial, (string name, object arg)> _firedAt = new Dictionary<ITutorial, (string, object)>();
        private readonly Dictionary<ITutorial, int> _runs = new Dictionary<ITutorial, int>();
        private ITutorialExecutionContext _context;
        private IGameModel _model;
        private ITutorial _playing;
        private Scenario _scenario;
        private bool _tracking;
        private bool _disposed;

        /// <summary>
        /// Registration order is kept; it decides between lessons of equal priority.
        /// </summary>
        public void RegisterTutorial(ITutorialTemplate<T> template)
        {
            _templates.Add(template);
        }

        public void Initialize(T controller)
        {
            _model = (IGameModel)controller;
            _tutorials.AddRange(_templates.Select(x => x.CreateTutorial(controller)));
        }

        /// <summary>
        /// Null forgets the context; a scenario that played in it counts as ended.
        /// </summary>
        public void SetupExecutionContext(ITutorialExecutionContext context)
        {
            if (context == null)
            {
                StopScenario();
            }

            _context = _disposed ? null : context;
        }

        /// <summary>
        /// Every state trigger counts as new once tracking starts, so lessons whose state already holds start.
        /// </summary>
        public void StartTrackEvents()
        {
            if (_disposed || _tracking)
            {
                return;
            }

            _tracking = true;
            _held.Clear();
            TutorialEvents.OnEvent += OnEvent;
            UICamera.onClick += OnClick;
            WinManager.instance.OnWindowOpened += OnWindowOpened;
            WinManager.instance.OnWindowClosed += OnWindowClosed;
            _model.viewController.OnCurrentViewChanged += OnViewChanged;
            _model.eventManager.OnEventsChanged += OnModelEvents;

            TutorialEvents.Raise(TutorialEvents.Started);
        }

        public void StopTrackEvents()
        {
            if (!_tracking)
            {
                return;
            }

            _tracking = false;
            TutorialEvents.OnEvent -= OnEvent;
            UICamera.onClick -= OnClick;
            WinManager.instance.OnWindowOpened -= OnWindowOpened;
            WinManager.instance.OnWindowClosed -= OnWindowClosed;
            _model.viewController.OnCurrentViewChanged -= OnViewChanged;
            _model.eventManager.OnEventsChanged -= OnModelEvents;
        }

        public void DropPendedTutorials()
        {
            _pended.Clear();
        }

        /// <summary>
        /// Weighs the state triggers, then starts the best pended lesson once no scenario plays: urgent ones first and
        /// at once, the others when the battle animations are over; then the highest priority, then registration
        /// order. It starts only if its condition, and its trigger at the event it fired on, still hold; otherwise it
        /// waits until its trigger fires anew.
        /// </summary>
        public void Update()
        {
            if (_context == null)
            {
                return;
            }

            if (_tracking)
            {
                OnEvent(null, null);
            }

            if (_scenario != null)
            {
                if (!_scenario.isOver)
                {
                    return;
                }

                _scenario = null;
                _playing = null;
            }

            var player = _context.actionPlayer as M3.Components.AnimationPlayer;
            var quiet = player == null || !player.isRunning;
            var next = _pended.Where(x => x.urgentStart || quiet)
                .OrderByDescending(x => x.urgentStart)
                .ThenByDescending(x => x.priority)
                .ThenBy(x => _tutorials.IndexOf(x))
                .FirstOrDefault();
            if (next == null)
            {
                return;
            }

            _pended.Remove(next);
            var (eventName, arg) = _firedAt[next];
            if (next.isNotCompleted && MayRun(next) && Fires(next, eventName, arg))
            {
                Play(next);
            }
            else
            {
                _held.Remove(next);
            }
        }

        public bool IsTutorialPlayedNow(string tutorialName)
        {
            return _playing != null && _playing.tutorialName == tutorialName && !_scenario.isOver;
        }

        /// <summary>
        /// Marks every lesson of that name; a running one goes on.
        /// </summary>
        public void MarkTutorialAsCompleted(string tutorialName)
        {
            _tutorials.Where(x => x.tutorialName == tutorialName).ForEach(x => x.MarkAsPlayed());
        }

        /// <summary>
        /// Stops the running scenario and shuts the context's view down, for good: no lesson starts in it again.
        /// </summary>
        public void Shutdown()
        {
            StopScenario();
            _pended.Clear();
            _context?.Shutdown();
            _context = null;
        }

        /// <summary>
        /// Later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            StopTrackEvents();
            StopScenario();
            _pended.Clear();
            _context = null;
            _disposed = true;
        }

        private static bool Fires(ITutorial tutorial, string eventName, object arg)
        {
            var trigger = tutorial.whenStart;
            var condition = tutorial.additionalStartCondition;
            return TutorialEvents.Holds(trigger, () => trigger.IsFired(eventName, arg)) &&
                   TutorialEvents.Holds(condition, condition.IsMet);
        }

        private bool MayRun(ITutorial tutorial)
        {
            return tutorial.globalStepLimit < 0 || _runs.GetValueOrDefault(tutorial) < tutorial.globalStepLimit;
        }

        private void Play(ITutorial tutorial)
        {
            var runs = _runs[tutorial] = _runs.GetValueOrDefault(tutorial) + 1;
            _playing = tutorial;
            _scenario = new Scenario(_context, this, runs);
            TutorialLog.Write("[TS] start {0}, run {1}", tutorial, runs);
            tutorial.scenarioBuilder.steps.ForEach(x => x(_scenario));
            _model.communicator.Send("user.tutorial.start", new { id = _tutorials.IndexOf(tutorial) });

            _scenario.Play();
        }

        private void StopScenario()
        {
            _scenario?.Stop();
            _scenario = null;
            _playing = null;
        }

        /// <summary>
        /// A lesson is pended when its trigger fires anew (a state that holds on after it was pended does not count
        /// again; with no event, only states fire), its extra condition holds at that moment, it is not completed and
        /// not already pended or playing. One that substitutes lower priorities removes them from the queue and keeps
        /// them out. An urgent one cancels the playing lesson unless that is unclosable, one of higher priority
        /// cancels it if it is cancellable.
        /// </summary>
        private void OnEvent(string eventName, object arg)
        {
            foreach (var tutorial in _tutorials)
            {
                var trigger = tutorial.whenStart;
                var holds = TutorialEvents.Holds(trigger, () => trigger.IsFired(null, null));
                if (!holds)
                {
                    _held.Remove(tutorial);
                }

                if (_held.Contains(tutorial) || tutorial == _playing || _pended.Contains(tutorial) ||
                    !tutorial.isNotCompleted || !MayRun(tutorial) || !Fires(tutorial, eventName, arg))
                {
                    continue;
                }

                if (_pended.Any(x => x.substituteTutorialsWithLowerPriority && x.priority > tutorial.priority))
                {
                    continue;
                }

                if (tutorial.substituteTutorialsWithLowerPriority)
                {
                    _pended.RemoveAll(x => x.priority < tutorial.priority);
                }

                _pended.Add(tutorial);
                _firedAt[tutorial] = (eventName, arg);
                if (holds)
                {
                    _held.Add(tutorial);
                }

                if (_scenario != null && (tutorial.urgentStart ? !_playing.unclosable
                        : _playing.cancellable && tutorial.priority > _playing.priority))
                {
                    _scenario.Cancel();
                }
            }
        }

        private static void OnClick(GameObject clicked)
        {
            TutorialEvents.Raise(TutorialEvents.Click, clicked);
        }

        private static void OnWindowOpened(WindowInfo info)
        {
            TutorialEvents.Raise(TutorialEvents.WindowOpened, (EWindowType)info.windowType.value);
        }

        private static void OnWindowClosed(WindowInfo info)
        {
            TutorialEvents.Raise(TutorialEvents.WindowClosed, (EWindowType)info.windowType.value);
        }

        private static void OnViewChanged(GameViews previous, GameViews next)
        {
            TutorialEvents.Raise(TutorialEvents.View, new[] { previous, next });
        }

        private static void OnModelEvents()
        {
            TutorialEvents.Raise(TutorialEvents.ModelEvents);
        }
    }
}
