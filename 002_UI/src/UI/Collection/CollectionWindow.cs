/*
 * Connects the collection window's parts. Init stores the deck, subscribes to page, GUI and
 * collection-update events, and asks the collection to refresh. UpdateWindow redraws the pages,
 * GUI and deck button whenever the collection raises OnUpdateCollectionInfo. A filter change
 * restarts a coroutine that waits three end-of-frames before redrawing, so rapid changes collapse
 * into one redraw. Tapping a card clears its new flag and opens the craft window, and a finished
 * craft triggers another refresh.
 */
using System.Collections;
using JetBrains.Annotations;
using Model;
using Model.Impl;
using UI.Components;
using UI.Lobby;
using User;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.Disenchant;
using UnityEngine;

namespace UI.Collection
{
	public class CollectionWindow : MonoBehaviour
	{
		public CollectionWindowGUI         gui;
		public CollectionItemsPagesController PagesItemsControl;
		public EditOrCreateDeckButton        deckButton;
		/// <summary>
		/// Faction used for the filter until paging or the GUI replaces it.
		/// </summary>
		const int INITIAL_FACTION_ID = 1;

		ItemsFilter     _currentFilter;
		UserDeckInfo       _userDeckInfo;
		UserCollectionInfo _userCollectionInfo;
		IGameModel      _model;

		public void Init(UserDeckInfo deckInfo)
		{
			_userDeckInfo = deckInfo;
			_model        = Main.Game.GetModel();

			_currentFilter = ItemsFilter.FilterByFractionId(INITIAL_FACTION_ID);

			PagesItemsControl.OnPagedToFactionId += SwitchGuiToFaction;
			gui.onFilter += OnNewFilterApply;
			gui.onFactionSwitch += SwitchContentToFaction;

			_userCollectionInfo = _model.profileController.collectionInfo;
			_userCollectionInfo.OnUpdateCollectionInfo += UpdateWindow;
			UpdateDataAndWindow();
		}

		[UsedImplicitly]
		void OnDestroy()
		{
			gui.onFilter        -= OnNewFilterApply;
			gui.onFactionSwitch -= SwitchContentToFaction;
			// Before Init there is nothing to unsubscribe from.
			if (_userCollectionInfo != null)
				_userCollectionInfo.OnUpdateCollectionInfo -= UpdateWindow;
		}

		void OnNewFilterApply(ItemsFilter filter)
		{
			// Stopping the pending coroutine means only the latest filter gets redrawn.
			if (_applyFilterCo != null)
			{
				StopCoroutine(_applyFilterCo);
				_applyFilterCo = null;
			}

			_currentFilter = filter;
			_applyFilterCo = StartCoroutine(ApplyFilterCoroutine());
		}

		Coroutine _applyFilterCo;
		IEnumerator ApplyFilterCoroutine()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			UpdateWindow();
		}

		void ShowInfo(IUnitInfo info)
		{
			ResetNewFlag(info);

			WndCardCraft.Show(new WndCardCraftInfo()
			{
				userCollectionInfo = _userCollectionInfo,
				userDeckInfo = _userDeckInfo,
				unitId       = info.id,
				onCraftComplete = UpdateDataAndWindow
			});
		}

		void ResetNewFlag(IUnitInfo info)
		{
			// Only units the player owns have a new flag to clear.
			if (!_userCollectionInfo.userUnits.ContainsItem(info.id))
				return;

			_userCollectionInfo.ResetNewFlag(info.id);
		}

		void UpdateDataAndWindow()
		{
			// The window is redrawn through UpdateWindow when the collection raises
			// OnUpdateCollectionInfo, not directly here.
			_userCollectionInfo.UpdateCollectionInfo();
		}

		void UpdateWindow()
		{
			PagesItemsControl.Set(_userCollectionInfo, ShowInfo, _currentFilter);
			gui.Set(_userCollectionInfo, _userDeckInfo, _currentFilter);
			deckButton.Set(_model.profileController.deckController, _userDeckInfo);

		}

		void SwitchGuiToFaction(int id)
		{
			// Paging replaces the whole filter with a faction-only one, so search, rarity and mana
			// choices are dropped.
			_currentFilter = ItemsFilter.FilterByFractionId(id);
			gui.Set(_userCollectionInfo, _userDeckInfo, _currentFilter);
		}

		void SwitchContentToFaction(int id)
		{
			PagesItemsControl.SetToFaction(id);
		}

		[UsedImplicitly]
		public void SellUnusedCards()
		{
			// Uses the fractionId of the current filter, which follows the faction last paged to.
			var excessOfUnitsCost = _userCollectionInfo.GetExcessOfUnitsCost(_currentFilter.fractionId);
			DisenchantWindow.Show(new DisenchantWindowInfo(excessOfUnitsCost, _userCollectionInfo));
		}
	}
}
