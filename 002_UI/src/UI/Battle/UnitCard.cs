using System;
using Model;
using UnityEngine;

namespace UI.Battle
{
    /// <summary>
    /// Base of the unit cards.
    /// </summary>
    public class UnitCard : MonoBehaviour
    {
        /// <summary>
        /// Switches the card's visual effects on and off: shown or hidden, selection frame, "engaged" state, hint glow.
        /// </summary>
        public class UnitCardEffectsController
        {
            public void ResetCardAndSwitchOn()
            {
                throw new NotImplementedException("battle");
            }

            public void ResetCardAndSwitchOff()
            {
                throw new NotImplementedException("battle");
            }

            public void ShowSelection()
            {
                throw new NotImplementedException("battle");
            }

            public void HideSelection()
            {
                throw new NotImplementedException("battle");
            }

            public void EngageOn()
            {
                throw new NotImplementedException("battle");
            }

            public void EngageOff()
            {
                throw new NotImplementedException("battle");
            }

            public void ShowHint(bool show)
            {
                throw new NotImplementedException("battle");
            }
        }
    }

    /// <summary>
    /// The card shown in one board cell; the next-turn mark shows that the unit acts next.
    /// </summary>
    public class UnitCardVisual : UnitCard
    {
        public ColorDemandsView ColorDemands;

        public bool canActivateTurnMark
        {
            get { throw new NotImplementedException("battle"); }
        }

        public UnitCardEffectsController GetActionsPlayer()
        {
            throw new NotImplementedException("battle");
        }

        /// <summary>
        /// Draws the unit's stats.
        /// </summary>
        public void Set(IUnit unit)
        {
            throw new NotImplementedException("battle");
        }

        public void EnableGrayScale(bool enable)
        {
            throw new NotImplementedException("battle");
        }

        public void ActivateNextTurn()
        {
            throw new NotImplementedException("battle");
        }

        public void DeactivateNextTurn()
        {
            throw new NotImplementedException("battle");
        }
    }

    /// <summary>
    /// The card's colour demands; PricePlace is where they are drawn.
    /// </summary>
    public class ColorDemandsView : MonoBehaviour
    {
        public Transform PricePlace;
    }
}
