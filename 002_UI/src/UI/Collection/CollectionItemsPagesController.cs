/*
 * Keeps one collection page per faction, laid out side by side, and slides between them. The first
 * Set creates the pages: the scene's scrollItem becomes the first page and copies serve the rest.
 * Every Set fills each page with a filter for its faction and maps faction ids to pages.
 * SetToFaction activates the target page and tweens the container for 0.4 seconds until that page
 * sits at the origin. After the tween it hides the other pages and raises OnPagedToFactionId.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using Model;
using UI.Components;
using User;
using UnityEngine;

namespace UI.Collection
{
	public class CollectionItemsPagesController : MonoBehaviour
	{
		public event Action<int> OnPagedToFactionId;
		public event Action      OnDataUpdate;

		public CollectionWindowItems scrollItem;
		public Transform             scrollItemsContainer;
		public UIGrid                scrollItemsGrid;

		Dictionary<int, CollectionWindowItems> _factionGameObjectsById;

		List<CollectionWindowItems> _scrollItems;
		CollectionWindowItems       _currentPage;

		bool _switchFactioPageInProgress;
		int  _currentFaction;

		public void Set(UserCollectionInfo info, Action<IUnitInfo> onTap, ItemsFilter filter = null)
		{
			// Pages are created only once, so the faction count seen on the first call fixes how
			// many pages exist.
			if (_scrollItems == null)
				FirstStartSetUpPrefabs(info.catalog.factions.Length);

			_factionGameObjectsById = new Dictionary<int, CollectionWindowItems>();

			for (var i = 0; i < info.catalog.factions.Length; i++)
			{
				if (_scrollItems[i] == null)
					continue;

				var id     = info.catalog.factions[i].id;
				// A given filter is combined with this page's faction id in a new ItemsFilter;
				// without one, the page filters by faction alone.
				var pageFilter = filter == null ? ItemsFilter.FilterByFractionId(id) : new ItemsFilter(filter, id);
				_scrollItems[i].Set(info, pageFilter, onTap);
				_scrollItems[i].scrollView.panel.ResetAndUpdateAnchors();

				_factionGameObjectsById.Add(info.catalog.factions[i].id, _scrollItems[i]);

				// Only the first page filled after startup becomes current; later Set calls keep
				// the existing current page.
				if (_currentPage == null)
				{
					_currentFaction = id;
					_currentPage    = _scrollItems[i];
				}
			}
			scrollItemsGrid.repositionNow = true;
			OnDataUpdate.Fire();
		}

		public void SetToFaction(int id, Action onComplete = null)
		{
			// A call for the same faction, or one made during a slide, is dropped, but onComplete
			// still fires so callers are not left waiting.
			if (_currentFaction == id)
			{
				onComplete.Fire();
				return;
			}

			if (_switchFactioPageInProgress)
			{
				onComplete.Fire();
				return;
			}

			// Dictionary indexing throws KeyNotFoundException for an id that was not mapped in
			// Set.
			var page = _factionGameObjectsById[id];
			_currentPage = page;
			_currentFaction = id;

			var selected = page.gameObject;
			selected.SetActive(true);

			// Negating the page's local x centres it; a page at x = 800 leaves the container at x
			// = -800.
			var selectedX = selected.transform.localPosition.x * -1;
			_switchFactioPageInProgress = true;
			scrollItemsContainer.transform
			                    .DOLocalMoveX(selectedX, 0.4f)
			                    .OnComplete(() =>
			                    {
				                    _switchFactioPageInProgress = false;
				                    OnPagedToFactionId.Fire(id);
				                    onComplete.Fire();
				                    // Other pages are hidden only after the tween, so both pages
				                    // stay visible during the slide.
				                    _factionGameObjectsById.ForEach(x =>
				                    {
					                    if (x.Key != id)
						                    x.Value.gameObject.SetActive(false);
				                    });
			                    });
		}

		[NotNull]
		public CollectionWindowItems GetCurrentPage()
		{
			// Throws until a Set call has assigned the first page.
			if (_currentPage == null)
				throw new System.InvalidOperationException("Current page not set.");

			return _currentPage;
		}

		void FirstStartSetUpPrefabs(int count)
		{
			_scrollItems = new List<CollectionWindowItems>();

			for (var i = 0; i < count; i++)
			{
				var item = scrollItem;
				// Index 0 reuses the scene object; the other pages are copies under the same
				// parent, and only the first starts active.
				if (i > 0)
				{
					var copy = Instantiate(scrollItem.gameObject, scrollItem.transform.parent);
					item = copy.GetComponent<CollectionWindowItems>();
				}

				item.scrollView.ResetPosition();
				item.gameObject.SetActive(i == 0);
				_scrollItems.Add(item);
			}
		}
	}
}
