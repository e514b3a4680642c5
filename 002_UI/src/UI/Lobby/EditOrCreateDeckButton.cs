/*
 * Shows either an edit-deck or a create-deck button, depending on whether the deck controller
 * holds any decks. The choice is re-evaluated on every OnUpdate of the deck info given to Set. The
 * button handlers open the deck selection or deck edition window for that info. Set must run
 * before UpdateState or the handlers can work.
 */
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Profile;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.DeckSelection;
using UnityEngine;

namespace UI.Lobby
{
	public class EditOrCreateDeckButton : MonoBehaviour
	{
		public GameObject editDeckButton;
		public GameObject createDeckButton;

		private IUserDeckController _deckController;
		private User.UserDeckInfo _deckInfo;

		public void Set(IUserDeckController deckController, User.UserDeckInfo deckInfo)
		{
			_deckController = deckController;
			// The handler leaves the previous deck info, the same or another, before it is added.
			if (_deckInfo != null)
				_deckInfo.OnUpdate -= UpdateState;
			_deckInfo = deckInfo;
			// deckInfo is dereferenced here, so it must not be null.
			_deckInfo.OnUpdate += UpdateState;
			UpdateState();
		}

		private void UpdateState()
		{
			// Null or empty decks show the create button.
			bool showEditButton = _deckController.decks != null && _deckController.decks.Length > 0;
			editDeckButton.SetActive(showEditButton);
			createDeckButton.SetActive(!showEditButton);
		}

		[UsedImplicitly]
		public void ShowSelectDeckToEdit()
		{
			Singleton<WinManager>.instance.ShowWindow(new DeckSelectionWindowInfo(_deckInfo, true));
		}

		[UsedImplicitly]
		public void CreateNewDeck()
		{
			Singleton<WinManager>.instance.ShowWindow(new DeckEditionWindowInfo(_deckInfo, true));
		}

		/// <summary>
		/// Before Set there is nothing to unsubscribe from.
		/// </summary>
		private void OnDestroy()
		{
			if (_deckInfo != null)
				_deckInfo.OnUpdate -= UpdateState;
		}
	}
}
