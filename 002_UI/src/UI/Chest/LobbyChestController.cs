/*
 * Coordinates the lobby chest slots. A click on a slot opens the chest window, and chest content
 * from a ChestContentEvent is passed into that window. A queued slot number makes the animator
 * drop a chest there. The slot can be queued statically through QueueAnimateChest before the lobby
 * exists, or reported by the finish-battle window. Awake runs any pending animation and handles
 * any content event that is already waiting.
 */
using System.Collections;
using System.Collections.Generic;
using NorleTia.WinSystem;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Model.Events;
using Model.Impl.EventSystemEvents;

namespace UI.Chest
{

    public class LobbyChestController : MonoBehaviour
    {
        [SerializeField]
        protected FinishBattleLobbyController finishController;

        [SerializeField]
        protected Animator animator;

        [SerializeField]
        protected List<LobbyChestSlotBase> chests;

        Model.Events.IEventManager _eventManager;

        /// <summary>
        /// Static so a slot queued from another scene survives until this controller wakes. Zero
        /// means nothing is queued.
        /// </summary>
        private static int _delayedChestSlot;

        OpenChestWindowInfo _chestWindowInfo;

        public static void QueueAnimateChest(int slotIndex)
        {
            _delayedChestSlot = slotIndex;
        }

        void Awake()
        {
            _eventManager = Main.Game.GetModel().eventManager;
            _eventManager.OnEventsChanged += EventsChangeHandler;
            finishController.OnFinishBattleWindowClosed += OnFinishBattleWindow;
            foreach (var chest in chests)
            {
                chest.OnChestOpen += ChestOpened;
            }
            TryAnimateChest();
            EventsChangeHandler();
        }

        void OnDestroy()
        {
            _eventManager.OnEventsChanged -= EventsChangeHandler;
            foreach (var chest in chests)
            {
                chest.OnChestOpen -= ChestOpened;
            }            
        }

        void ChestOpened(ChestVisualTypes type)
        {
            _chestWindowInfo = new OpenChestWindowInfo(type);
            Singleton<WinManager>.instance.ShowWindow(_chestWindowInfo);
        }

        void EventsChangeHandler()
        {
            var chestRecieved = _eventManager.GetEvent<ChestContentEvent>();
            if (chestRecieved != null)
            {
                // When content arrives without a window opened by a click, a window is opened for
                // the chest's visual type first, so the next line never sees null.
                if (_chestWindowInfo == null)
                {
                    ChestOpened(chestRecieved.chestInfo.ChestVisual);
                }
                _chestWindowInfo.OnChestContentRecieved(chestRecieved.chestInfo, chestRecieved.OnGetPressed);
                // Cleared so the next content event gets a fresh window.
                _chestWindowInfo = null;
            }
        }

        private void OnFinishBattleWindow(int chestSlot)
        {
            _delayedChestSlot = chestSlot;
            TryAnimateChest();
        }

        private void TryAnimateChest()
        {
            if (_delayedChestSlot > 0)
            {
                StartCoroutine(WaitAndAnimateChest(_delayedChestSlot));
                // Reset right after the coroutine starts, so each queued slot animates once.
                _delayedChestSlot = 0;
            }
        }

        private IEnumerator WaitAndAnimateChest(int slotIndex)
        {
            // animate chest once all other windows are closed
            while (!SceneManager.GetActiveScene().isLoaded)
            {
                yield return new WaitForEndOfFrame();
            }

            // Slot 0 or below does nothing. TryAnimateChest already filters these, but the
            // coroutine checks again.
            if (slotIndex > 0)
            {
                // The slot number is set before waiting, and the drop trigger fires only when
                // there is no crossfade and no window is open.
                animator.SetInteger("chestNumber", slotIndex);
                while (CrossfadeEffect.isActive || Singleton<WinManager>.instance.GetActiveWindow() != null)
                {
                    yield return new WaitForEndOfFrame();
                }
                animator.SetTrigger("chestDrop");
            }
        }
    }
}
