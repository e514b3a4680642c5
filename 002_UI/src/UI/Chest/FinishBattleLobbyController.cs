/*
 * Waits for the game model to initialize, then subscribes to event changes. Whenever a
 * FinishBattle event exists, it shows that event's window, and on close it reports the event's
 * "slot" parameter through OnFinishBattleWindowClosed. It unsubscribes on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Components;
using JetBrains.Annotations;
using Model;
using Model.Events;
using Model.Impl.EventSystemEvents;
using Model.Inventory;
using UnityEngine;

namespace UI.Chest
{
    public class FinishBattleLobbyController : MonoBehaviour
    {
        public GameModelProvider Model;

        private Model.Events.IEventManager _eventManager;

        public Action<int> OnFinishBattleWindowClosed;

        [UsedImplicitly]
        private IEnumerator Start()
        {
            // Start runs as a coroutine so the event manager is read only after the model is
            // ready.
            yield return Model.WaitForInitialization();

            _eventManager = Model.GetModel().eventManager;
            _eventManager.OnEventsChanged += UpdateEvents;

            UpdateEvents();
        }

        private void UpdateEvents()
        {
            var e = _eventManager.GetEvent<FinishBattle>();
            if (e != null)
            {
                // The slot parameter falls back to 0 when missing, which the chest controller
                // treats as no slot to animate.
                e.ShowWindow(() => OnFinishBattleWindowClosed.Fire(e.parameters.GetInt("slot", 0)));
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // The manager is still null if the object is destroyed before initialization finished,
            // so there is nothing to unsubscribe.
            if (_eventManager != null)
            {
                _eventManager.OnEventsChanged -= UpdateEvents;
            }
            _eventManager = null;
        }
    }
}
