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

        public Scenario(ITutorialExecutionContext context)
        {
            this.context = context;
        }

        public ITutorialExecutionContext context { get; }

        public ITutorialView view
        {
            get { return context.view; }
        }

        public void AppendAction(MonoBehaviour behaviour, Func<IEnumerator> action)
        {
            _actions.Enqueue(new KeyValuePair<MonoBehaviour, Func<IEnumerator>>(behaviour, action));
        }
    }
}
