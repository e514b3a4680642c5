/*
 * Faction picker panel driven by animator triggers. The knights and mages buttons close the panel,
 * page the controller to faction 1 or 2, set the label and logo, and store the choice in
 * PlayerPrefs. ShowCurrentFaction restores the stored faction, defaulting to 1. _isShown keeps
 * ShowPanel from replaying the open animation. Init must run first, because the faction methods
 * call _controller.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Collection
{
	public class CollectionSelectButtons : MonoBehaviour
	{
		const string LAST_COLLECTION_ID_KEY = "lastCollection";
		const string CLOSE_TRIGGER = "close"; 
		const string RESET_TRIGGER = "reset";
		const string OPEN_TRIGGER = "open";
		const string KNIGHTS_LOGO_SPRITE_NAME = "knights_deck_icon"; 
		const string MAGES_LOGO_SPRITE_NAME = "academy_deck_icon";

		bool _isShown;

		[SerializeField]
		protected Animator _animator;

		[SerializeField] 
		protected UILabel _selectedFactionName;
		
		[SerializeField] 
		protected UISprite _selectedFactionLogo;
		
		CollectionItemsPagesController _controller;

		public void Init(CollectionItemsPagesController controller)
		{
			_controller = controller;
		}

		public void Reset()
		{
			// Marks the panel as shown, so a following ShowPanel does nothing until a faction
			// button sets the flag back to false.
			_isShown = true;
			_animator.SetTrigger(RESET_TRIGGER);
		}

		[UsedImplicitly]
		public void ShowPanel()
		{
			if (_isShown)
				return;
			_isShown = true;
			_animator.SetTrigger(OPEN_TRIGGER);
		}

		[UsedImplicitly]
		public void ShowKnights()
		{
			_isShown = false;
			_animator.SetTrigger(CLOSE_TRIGGER);

			_controller.SetToFaction(1);

			_selectedFactionName.text  = Locale.GetText("ET_KNIGHTS");
			_selectedFactionLogo.spriteName = KNIGHTS_LOGO_SPRITE_NAME;
			PlayerPrefs.SetInt(LAST_COLLECTION_ID_KEY, 1);
		}

		[UsedImplicitly]
		public void ShowMages()
		{
			_isShown = false;
			_animator.SetTrigger(CLOSE_TRIGGER);

			_controller.SetToFaction(2);
			
			_selectedFactionName.text  = Locale.GetText("ET_MAGES");
			_selectedFactionLogo.spriteName = MAGES_LOGO_SPRITE_NAME;
			PlayerPrefs.SetInt(LAST_COLLECTION_ID_KEY, 2);
		}

		public void ShowCurrentFaction()
		{
			Reset();
			// Only the page is switched here; the name label and logo keep their current values.
			if (PlayerPrefs.HasKey(LAST_COLLECTION_ID_KEY))
				_controller.SetToFaction(PlayerPrefs.GetInt(LAST_COLLECTION_ID_KEY));
			else
				_controller.SetToFaction(1);
		}
	}
}
