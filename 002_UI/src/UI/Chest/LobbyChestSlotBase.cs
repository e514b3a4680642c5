/*
 * Drives the visuals of one lobby chest slot from the game model. Start waits for the model to
 * initialize, subscribes to changes in the event list, and on each change it fetches the slot's
 * chest again through the subclass's GetDataObject. It then switches between the empty, ready and
 * idle views. Update rewrites the countdown label only when the whole-second value changes. A
 * click raises OnChestOpen for a ready chest and then hands the click to the chest itself.
 */
using System;
using System.Collections;
using System.Linq;
using Components;
using JetBrains.Annotations;
using Model;
using Model.Chest;
using Model.Events;
using Model.Impl.EventSystemEvents;
using UI.Common;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;

namespace UI.Chest
{
	public abstract class LobbyChestSlotBase : MonoBehaviour
	{
		[Header("Model Settings")]
		public GameModelProvider Model;
		[Header("Visual Settings")]
		public LobbyChestVisualSetUp chestVisual;
		public GameObject WaitGameObject;
		public UILabel WaitLabel;
		public GameObject RemainingGameObject;
		public UILabel RemainingLabel;
		public GameObject OpenGameObject;
		public GameObject ReadyToOpenState;
		public UILabel ArenaLabel;
		protected IChestInSlot           _chestInSlot;
		public    IGameModel             model { get; private set; }
		static    StringUtils.LocTimeNames LocTimes
		{
			// Each read builds a new set of localized day, hour, minute and second suffixes.
			get { return new StringUtils.LocTimeNames(Locale.GetText("ET_DAYS_SHORT"), Locale.GetText("ET_HOURS_SHORT"), Locale.GetText("ET_MINUTES_SHORT"), Locale.GetText("ET_SECONDS_SHORT")); }
		}
		public event Action<ChestVisualTypes> OnChestOpen;
		/// <summary>
		/// Starts at -1, so the first Update writes the label for any non-negative remaining time.
		/// </summary>
		int                              _lastTimeRemaining = -1;


		public virtual void OnButtonClick()
		{
			if (_chestInSlot == null) return;

			// The Ready check and the event come before OnClick, so listeners see the chest in the
			// state it had when clicked.
			if (_chestInSlot.state == ChestInSlotState.Ready)
				OnChestOpen.Fire(_chestInSlot.chestPrototype.chestVisual);

			_chestInSlot.OnClick();
		}

		[UsedImplicitly]
		protected virtual IEnumerator Start()
		{
			// A slot with no model provider, or one the subclass reports as unconfigured, hides
			// itself and never subscribes.
			if (Model == null || !IsSet())
			{
				gameObject.SetActive(false);
				yield break;
			}
			yield return Model.WaitForInitialization();

			model                          =  Model.GetModel();
			model.eventManager.OnEventsChanged += OnEventsChanged;
			// Called once by hand so the slot shows the current state without waiting for the
			// first change.
			OnEventsChanged();
		}

		[UsedImplicitlyAttribute]
		void OnDestroy()
		{
			// model is only assigned after Start finishes waiting, so a slot destroyed before that
			// has nothing to unsubscribe.
			if (model == null)
				return;

			model.eventManager.OnEventsChanged -= OnEventsChanged;
		}

		void OnEventsChanged()
		{
			_chestInSlot = GetDataObject();

			// With no chest, the slot shows the empty visual and hides every state object;
			// RemainingGameObject is optional.
			if (_chestInSlot == null)
			{
				chestVisual.SetChestVisual(ChestVisualTypes.None);
				OpenGameObject.SetActive(false);
				ReadyToOpenState.SetActive(false);
				WaitGameObject.SetActive(false);
				if (RemainingGameObject != null)
					RemainingGameObject.SetActive(false);
				return;
			}

			chestVisual.SetChestVisual(_chestInSlot.chestPrototype.chestVisual);


			OpenGameObject.SetActive(_chestInSlot.state == ChestInSlotState.Ready);


			UpdateWaitView();
			UpdateChestPosAndScale();
		}

		void UpdateWaitView()
		{
			// An idle chest shows its unlock duration and arena name, but ReadyToOpenState is
			// hidden again while any ChestBattle event is active and not completed.
			var active = _chestInSlot.state == ChestInSlotState.Idle;

			ReadyToOpenState.SetActive(active);
			WaitGameObject.SetActive(active);

			if (active)
			{
				WaitLabel.text  = StringUtils.TimeToFormatString(_chestInSlot.chestPrototype.unlockSeconds, LocTimes, true, 2, false);
				ArenaLabel.text = ViewConstants.GetArenaName(_chestInSlot.chestPrototype.arenaId);

				var hasBattleEvents = model.eventManager.GetEvents<ChestBattle>().Any(x => !x.IsCompleted() && x.IsActive());
				ReadyToOpenState.SetActive(!hasBattleEvents);
			}
		}

		protected virtual void UpdateChestPosAndScale()
		{
		}

		[UsedImplicitly]
		void Update()
		{
			UpdateRemainingView();
		}

		void UpdateRemainingView()
		{
			if (_chestInSlot == null)
				return;

			if (RemainingGameObject != null)
				RemainingGameObject.SetActive(_chestInSlot.IsActive());

			// The cast truncates, so 59.8 seconds becomes 59; the label is rewritten only when
			// this whole number changes.
			var totalSecondsRemain = (int)_chestInSlot.remaining.TotalSeconds;

			if (totalSecondsRemain == _lastTimeRemaining)
				return;

			if (RemainingLabel != null)
				RemainingLabel.text = StringUtils.TimeToFormatString(totalSecondsRemain, LocTimes, true, 2, true);

			_lastTimeRemaining = totalSecondsRemain;
		}

		/// <summary>
		/// Returns null when the slot has no chest, which switches the slot to the empty view.
		/// </summary>
		protected abstract IChestInSlot GetDataObject();
		/// <summary>
		/// Returning false makes Start deactivate the slot.
		/// </summary>
		protected abstract bool         IsSet();
	}
}
