/*
 * View for one numbered lobby chest slot. It finds its chest among the event manager's events by
 * SlotIndex. A ready chest is opened through the base click handler, and any other chest shows a
 * hint whose tap runs that same handler. The hint offers a paid open-now when a chest battle event
 * is active, and a countdown when time remains. Idle chests move the chest and wait label to
 * collapsed positions unless an unfinished active chest battle exists.
 */
using System.Linq;
using Model.Events;
using UnityEngine;

namespace UI.Chest
{
    public class LobbyChestSlot : LobbyChestSlotBase
    {
        [Header("Chest slot")]
        public int SlotIndex;
        public LobbyChestHint hintPrefab;
        public Transform hintPlaceholder;

        [SerializeField]
        protected Transform _chestContainer;

        [SerializeField]
        protected int normalTextPositionY;

        [SerializeField]
        protected int collapsedTextPositionY;

        [SerializeField]
        protected int normalChestPositionY;

        [SerializeField]
        protected int collapsedChestPositionY;

        protected override Model.Chest.IChestInSlot GetDataObject()
        {
            return model.eventManager.GetEvent<Model.Chest.IChestInSlot>(x => x.slotIndex == SlotIndex);
        }

        protected override bool IsSet()
        {
            // Slot 0 counts as not configured.
            return SlotIndex != 0;
        }

        public override void OnButtonClick()
        {
            if (_chestInSlot != null)
            {
                if (_chestInSlot.state == global::Model.Chest.ChestInSlotState.Ready)
                {
                    base.OnButtonClick();
                }
                else
                {
                    // Paid mode needs only an active chest battle event, while
                    // UpdateChestPosAndScale also requires the event not to be completed.
                    var hasBattleEvents = model.eventManager.GetEvents<Model.Impl.EventSystemEvents.ChestBattle>().Any(e => e.IsActive());
                    var info = new LobbyChestHint.LobbyHintInfo
                    {
                        parentTransform = hintPlaceholder,
                        instancePrefab = hintPrefab,
                        arenaNumber = _chestInSlot.chestPrototype.arenaId,
                        chest = _chestInSlot.chestPrototype,
                        onTap = base.OnButtonClick,
                        openPay = hasBattleEvents
                    };

                    var hint = LobbyChestHint.ShowFromLobby(info);                    
                    // Null when the tutorial suppresses the hint, so no countdown starts.
                    if (hint != null)
                    {
                        // The countdown starts only while time remains, and the seconds-per-unit
                        // rate comes from the chest configuration.
                        if (_chestInSlot.remaining.TotalSeconds > 0.0)
                        {
                            hint.SetUpTimeLeft(_chestInSlot.remaining.TotalSeconds, model.configuration.chest.timeForOneHardMoney);
                        }
                    }
                }
            }
        }

        protected override void UpdateChestPosAndScale()
        {
            var isIdle = _chestInSlot.state == global::Model.Chest.ChestInSlotState.Idle;
            var hasBattleEvents = model.eventManager.GetEvents<Model.Impl.EventSystemEvents.ChestBattle>().Any(x => !x.IsCompleted() && x.IsActive());
            // Collapsed positions apply only when the chest is idle and no unfinished active chest
            // battle exists. Any other state uses the normal positions.
            _chestContainer.SetPosY(isIdle && !hasBattleEvents ? collapsedChestPositionY : normalChestPositionY);
            WaitLabel.gameObject.transform.SetPosY(isIdle && !hasBattleEvents ? collapsedTextPositionY : normalTextPositionY);
        }
    }
}
