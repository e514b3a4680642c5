using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial.Base
{
    /// <summary>
    /// One run of a lesson in a context: the steps queue their coroutines here, to be run one after another,
    /// each on its behaviour.
    /// </summary>
    public class Scenario
    {
        private readonly Queue<KeyValuePair<MonoBehaviour, Func<IEnumerator>>> _actions =
            new Queue<KeyValuePair<MonoBehaviour, Func<IEnumerator>>>();

        private MonoBehaviour _owner;
        private Coroutine _current;
        private Coroutine _driver;

        public Scenario(ITutorialExecutionContext context, ITutorialSystem system, int run)
        {
            this.context = context;
            this.system = system;
            this.run = run;
        }

        public ITutorialExecutionContext context { get; }

        /// <summary>
        /// The system that plays it.
        /// </summary>
        public ITutorialSystem system { get; }

        /// <summary>
        /// How many times the lesson has started, this run included.
        /// </summary>
        public int run { get; }

        public bool isOver { get; private set; }

        /// <summary>
        /// Once cancelled, the remaining trigger waits pass at once, so the lesson still tidies the view up.
        /// </summary>
        public bool isCancelled { get; private set; }

        public ITutorialView view
        {
            get { return context.view; }
        }

        public void AppendAction(MonoBehaviour behaviour, Func<IEnumerator> action)
        {
            _actions.Enqueue(new KeyValuePair<MonoBehaviour, Func<IEnumerator>>(behaviour, action));
        }

        /// <summary>
        /// Runs the actions on a coroutine of the view; each starts when the one before ends, also when it failed.
        /// </summary>
        public void Play()
        {
            _driver = view.behaviour.StartCoroutine(Drive());
        }

        public void Cancel()
        {
            isCancelled = true;
        }

        /// <summary>
        /// Stops the running action and drops the rest.
        /// </summary>
        public void Stop()
        {
            isOver = true;
            Stop(view.behaviour, _driver);
            Stop(_owner, _current);
        }

        private static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (owner != null && routine != null)
            {
                owner.StopCoroutine(routine);
            }
        }

        private IEnumerator Drive()
        {
            try
            {
                while (_actions.Count > 0)
                {
                    var action = _actions.Dequeue();
                    _owner = action.Key;
                    _current = _owner.StartCoroutine(action.Value());
                    yield return _current;
                }
            }
            finally
            {
                isOver = true;
            }
        }
    }
}
