/*
 * Header and filter bar of the collection window. Set stores the collection, deck and filter,
 * registers OnInput on the search field, and refreshes the new and craft counters for the filter's
 * faction. Search text and the rarity and mana toggles change the shared filter in place and pass
 * it out through onFilter. ShowFilters and ShowSearch share one drop-down tween, swapping its
 * content and target position, and pressing the button for the open panel closes it. The arrows
 * cycle the faction index with wrap-around and raise onFactionSwitch, leaving the actual page
 * change to the listener.
 */
using System;
using System.Collections.Generic;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.Impl;
using UI.Battle;
using UI.Components;
using User;
using UI.Windows.Match3.Deck;
using UnityEngine;

namespace UI.Collection
{
	public class CollectionWindowGUI : MonoBehaviour
	{
		public event Action<ItemsFilter> onFilter;
		public event Action<int> onFactionSwitch;

		public UILabel fractionTitle;
		public TweenPosition dropDownTweener;

		public GameObject textSearchContainer;
		public GameObject rarityContainer;
		public GameObject manaContainer;
		public UIInput searchInput;
		public UIGrid dropDownTable;

		public InstantiateById fractionIcon;

		public UITable fractionTitleTable;

		/// <summary>
		/// Drop-down tween target used when the search field is shown.
		/// </summary>
		public Vector3 textSearchTweenPos = new Vector3(0f, 122f, 0f);
		/// <summary>
		/// Drop-down tween target used when the rarity and mana filters are shown.
		/// </summary>
		public Vector3 filterTweenPos = new Vector3(0f, 2f, 0f);

		int                _currentFractionIdIndex;
		UserDeckInfo          _userDeckInfo;
		ItemsFilter        _currentFilter;
		UserCollectionInfo _collectionInfo;
		bool               _filterShown;
		bool               _searchShown;

		Action _decksLoadedCallback;

		public List<UIToggle> rarityCheckBoxes;
		public List<UIToggle> manaCheckBoxes;
		
		public GameObject newMarkerContainer;
		public GameObject craftMarkerContainer;
		public UILabel newMarkerValue;
		public UILabel craftMarkerValue;

		public void Set(UserCollectionInfo collectionInfo, UserDeckInfo deckInfo, ItemsFilter filter)
		{
			_userDeckInfo = deckInfo;
			_collectionInfo = collectionInfo;
			_currentFilter = filter;
			// The position of the filter's faction in the catalog; the arrow buttons step from
			// this index.
			_currentFractionIdIndex = collectionInfo.catalog.GetFactionIndexById(filter.fractionId);

			// EventDelegate binds by method name, and the Contains check keeps repeated Set calls
			// from adding the handler twice.
			var handler = new EventDelegate(this, "OnInput");

			if (!searchInput.onChange.Contains(handler))
				searchInput.onChange.Add(handler);

			UpdateMarkersAndTitle();
		}

		void UpdateMarkersAndTitle()
		{
			var fractionId = _collectionInfo.catalog.factions[_currentFractionIdIndex].id;
			var newCount = _collectionInfo.GetNewCount(fractionId);
			var craftCount = _collectionInfo.GetCraftCount(fractionId);
			newMarkerValue.text = newCount.ToString();
			craftMarkerValue.text = craftCount.ToString();
			// The craft marker shows only when there are no new cards: new 0 and craft 3 shows
			// craft "3", while new 2 shows only the new marker.
			craftMarkerContainer.SetActive(newCount <= 0 && craftCount > 0);
			newMarkerContainer.SetActive(newCount > 0);
		}
		
		[UsedImplicitly]
		void OnInput()
		{
			// This changes the same filter object the window holds, then republishes it.
			_currentFilter.searchString = searchInput.value;
			ApplyFilterToWindow();
		}

		void ApplyFilterToWindow(ItemsFilter filter = null)
		{
			if (filter != null)
				_currentFilter = filter;

			if (onFilter != null)
			{
				onFilter(_currentFilter);
			}
			UpdateMarkersAndTitle();
		}

		[UsedImplicitly]
		public void ShowFilters()
		{
			if (_filterShown)
			{
				ClosePanel();
				return;
			}

			// Opening the filters clears any search text before the redraw.
			searchInput.value = string.Empty;
			_currentFilter.searchString = string.Empty;
			ApplyFilterToWindow();

			rarityContainer.SetActive(true);
			manaContainer.SetActive(true);

			textSearchContainer.SetActive(false);

			dropDownTable.repositionNow = true;
			dropDownTweener.to = filterTweenPos;

			// _filterShown is always false at this point, so the tween always plays forward.
			if (!_filterShown)
				dropDownTweener.Play(true);

			_searchShown = false;
			_filterShown = true;
		}

		[UsedImplicitly]
		public void ShowSearch()
		{
			if (_searchShown)
			{
				ClosePanel();
				searchInput.value = string.Empty;

				return;
			}

			rarityContainer.SetActive(false);
			manaContainer.SetActive(false);
			textSearchContainer.SetActive(true);

			dropDownTable.repositionNow = true;
			dropDownTweener.to = textSearchTweenPos;

			// _searchShown is already false here, so the tween replays toward textSearchTweenPos
			// even when the filter panel was open, moving the drop-down to the search height.
			if (_filterShown)
				_searchShown = false;

			if (!_searchShown)
				dropDownTweener.Play(true);

			_searchShown = true;
			_filterShown = false;
		}

		/// <summary>
		/// Runs once when the deck updates: it removes both handlers, opens the deck edition
		/// window, then fires and clears the pending callback.
		/// </summary>
		void ShowDeckHandler()
		{
			if (_userDeckInfo != null)
			{
				_userDeckInfo.OnError -= HideBlackout;
				_userDeckInfo.OnUpdate -= ShowDeckHandler;

				var deckEditionWinInfo = new DeckEditionWindowInfo(_userDeckInfo);
				Singleton<WinManager>.instance.ShowWindow(deckEditionWinInfo);
			}

			_decksLoadedCallback.Fire();
			_decksLoadedCallback = null;
		}

		/// <summary>
		/// On a deck error, only the pending callback runs and both handlers are removed.
		/// </summary>
		void HideBlackout()
		{
			if (_decksLoadedCallback != null)
			{
				_decksLoadedCallback();
				_decksLoadedCallback = null;
			}

			if (_userDeckInfo != null)
			{
				_userDeckInfo.OnUpdate -= ShowDeckHandler;
				_userDeckInfo.OnError -= HideBlackout;
			}
		}

		void ClosePanel()
		{
			_filterShown = false;
			_searchShown = false;
			dropDownTweener.Play(false);
		}

		void OnDestroy()
		{
			if (_userDeckInfo != null)
				_userDeckInfo.OnUpdate -= ShowDeckHandler;
		}

		[UsedImplicitly]
		public void FractionRight()
		{
			// Wraps forward; with 2 factions, index 1 goes to 0.
			_currentFractionIdIndex = (_currentFractionIdIndex + 1) % _collectionInfo.catalog.factions.Length;
			onFactionSwitch.Fire(_collectionInfo.catalog.factions[_currentFractionIdIndex].id);
		}

		[UsedImplicitly]
		public void FractionLeft()
		{
			// Wraps backward; index 0 goes to the last faction.
			_currentFractionIdIndex = _currentFractionIdIndex - 1;
			if (_currentFractionIdIndex < 0)
				_currentFractionIdIndex = _collectionInfo.catalog.factions.Length - 1;

			onFactionSwitch.Fire(_collectionInfo.catalog.factions[_currentFractionIdIndex].id);
		}

		[UsedImplicitly]
		public void ToggleRarityCheckBox()
		{
			if (_currentFilter == null)
				return;

			// Checkbox i stands for Rarity value i, so the list order must match the enum order.
			for (var i = 0; i < rarityCheckBoxes.Count; i++)
			{
				if (rarityCheckBoxes[i].value)
					_currentFilter.AddRarityToFilter((ItemsFilter.Rarity)i);
				else
					_currentFilter.RemoveRarityFromFilter((ItemsFilter.Rarity)i);
			}
			
			ApplyFilterToWindow();
		}

		[UsedImplicitly]
		public void ToggleManaCheckBox()
		{
			if (_currentFilter == null)
				return;

			for (var i = 0; i < manaCheckBoxes.Count; i++)
			{
				// Checkbox i stands for mana cost i + 1, so the first box filters cost 1.
				if (manaCheckBoxes[i].value)
					_currentFilter.AddManaToFilter(i + 1);
				else
					_currentFilter.RemoveManaFromFilter(i + 1);
			}

			ApplyFilterToWindow();
		}
	}
}
