using System;
using System.Linq;
using JetBrains.Annotations;
using Model;
using NorleTia;
using UnityEngine;

namespace UI.Battle
{
    /// <summary>
    /// Base of the unit cards.
    /// </summary>
    public class UnitCard : MonoBehaviour
    {
        [SerializeField] public GameObject _selection;
        [SerializeField] public GameObject _engaged;
        [SerializeField] public GameObject _hint;

        /// <summary>
        /// Switches the card's visual effects on and off: shown or hidden, selection frame, "engaged" state, hint glow.
        /// </summary>
        public class UnitCardEffectsController
        {
            private readonly UnitCard _card;

            public UnitCardEffectsController(UnitCard card)
            {
                _card = card;
            }

            public void ResetCardAndSwitchOn()
            {
                ResetCard(true);
            }

            public void ResetCardAndSwitchOff()
            {
                ResetCard(false);
            }

            public void ShowSelection()
            {
                _card._selection.SetActive(true);
            }

            public void HideSelection()
            {
                _card._selection.SetActive(false);
            }

            public void EngageOn()
            {
                _card._engaged.SetActive(true);
            }

            public void EngageOff()
            {
                _card._engaged.SetActive(false);
            }

            public void ShowHint(bool show)
            {
                _card._hint.SetActive(show);
            }

            private void ResetCard(bool on)
            {
                HideSelection();
                EngageOff();
                ShowHint(false);
                _card.gameObject.SetActive(on);
            }
        }
    }

    /// <summary>
    /// The card shown in one board cell or choose-row slot; the next-turn mark shows that the unit acts next.
    /// </summary>
    public class UnitCardVisual : UnitCard
    {
        public ColorDemandsView ColorDemands;
        [SerializeField] public UILabel _title;
        [SerializeField] public UILabel _attack;
        [SerializeField] public UILabel _health;
        [SerializeField] public UILabel _mana;
        [SerializeField] public ExtShaderUISprite _art;
        [SerializeField] public GameObject _nextTurnMark;
        private UnitCardEffectsController _actions;

        /// <summary>
        /// A tap on the card or on its cell.
        /// </summary>
        public event Action<UnitCardVisual> OnTap;

        /// <summary>
        /// Only a card on show takes the mark.
        /// </summary>
        public bool canActivateTurnMark
        {
            get { return gameObject.activeInHierarchy; }
        }

        public UnitCardEffectsController GetActionsPlayer()
        {
            return _actions ?? (_actions = new UnitCardEffectsController(this));
        }

        /// <summary>
        /// Draws the unit's stats, and its colour demands at the price place.
        /// </summary>
        public void Set(IUnit unit)
        {
            _title.text = Locale.GetText(unit.prototypeUnit.title);
            _attack.text = unit.attack.ToString();
            _health.text = unit.info.health.ToString();
            _mana.text = unit.info.mana.ToString();
            ColorDemands.PricePlace.text = string.Join(" ", unit.prototypeUnit.colorDemands.Select(x => x.count + " " + x.color));
        }

        [UsedImplicitly]
        private void OnClick()
        {
            OnTap.Fire(this);
        }

        public void EnableGrayScale(bool enable)
        {
            this.GetOrAddComponent<SetBW>().BWOnOff(enable);
        }

        public void ActivateNextTurn()
        {
            _nextTurnMark.SetActive(true);
        }

        public void DeactivateNextTurn()
        {
            _nextTurnMark.SetActive(false);
        }
    }

    /// <summary>
    /// The card's colour demands, the gems its attack costs; PricePlace is where they are drawn.
    /// </summary>
    public class ColorDemandsView : MonoBehaviour
    {
        public UILabel PricePlace;
    }
}
