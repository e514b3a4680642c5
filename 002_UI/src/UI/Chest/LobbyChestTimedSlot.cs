/*
 * Shows one chest for a slot that covers every slot index listed in Slots. A ready chest in those
 * indices is shown first; otherwise the chest with the least remaining time is shown. The states
 * of all chests in those indices decide which of the two daily bonus chest views are visible.
 */
using System.Collections.Generic;
using System.Linq;
using Model.Chest;
using Model.Events;
using UnityEngine;

namespace UI.Chest
{
	public class LobbyChestTimedSlot : LobbyChestSlotBase
	{
		[SerializeField] protected DailyBonusChestView _firstChest;
		[SerializeField] protected DailyBonusChestView _secondChest;

		public int[] Slots;

		protected override IChestInSlot GetDataObject()
		{
			// This list is used only to decide visibility.
			var list = new List<IChestInSlot>(model.eventManager.GetEvents<IChestInSlot>(x => Slots.Contains(x.slotIndex)).OrderBy(x => x.remaining));
			SetChestsVisibility(list);

			// A ready chest wins; otherwise the shortest remaining time; null when no chest
			// matches.
			return model.eventManager.GetEvent<IChestInSlot>(x => Slots.Contains(x.slotIndex) && x.state == ChestInSlotState.Ready)
			?? model.eventManager.GetEvents<IChestInSlot>(x => Slots.Contains(x.slotIndex)).OrderBy(x => x.remaining).FirstOrDefault();
		}

		protected override bool IsSet()
		{
			return !Slots.IsNullOrEmpty();
		}

		void SetChestsVisibility(List<IChestInSlot> list)
		{
			// CheckChestsState returns true for an empty list, so with no chests the first branch
			// shows both views.
			if (CheckChestsState(list, ChestInSlotState.Ready))
			{
				_firstChest.SetVisibiliy(true);
				_secondChest.SetVisibiliy(true);
			}
			else if (CheckChestsState(list, ChestInSlotState.Active))
			{
				_firstChest.SetVisibiliy(false);
				_secondChest.SetVisibiliy(false);
			}
			else
			{
				_firstChest.SetVisibiliy(true);
				_secondChest.SetVisibiliy(false);
			}
		}

		bool CheckChestsState(List<IChestInSlot> list, ChestInSlotState state)
		{
			foreach (var v in list)
			{
				if (v.state != state)
					return false;
			}
			return true;
		}
	}
}
