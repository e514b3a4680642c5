/*
 * Represents one battle board cell in the UI: it holds at most one IUnit and drives a
 * UnitCardVisual to show it. A cell counts as occupied only while it holds a unit reference.
 * SetUnit only fills an empty cell, and Clean empties a cell and switches its card off. MoveUnitTo
 * and SwapUnits are built from those two calls, so the occupancy checks also apply when units
 * move. Update brings the cell in line with the model's unit for that position, and GetUnitId,
 * CheckUnit and ShowInfoWindow throw when the cell is empty.
 */
using System;
using System.Linq;
using Components;
using M3;
using Model;
using Model.Bank;
using Tutorial;
using UI.Windows.Match3.Wnd.CardCraft;
using UnityEngine;
using JetBrains.Annotations;
using Log = NorleTia.Log;

namespace UI.Battle.VisualModel
{
    public sealed class UIBoardItem
    {
        [CanBeNull]
        private IUnit _unit;

        [NotNull]
        private readonly UnitCardVisual _unitView;

        public Point position { get; private set; }
        public int playerId { get; private set; }

        [NotNull]
        public UnitCardVisual view
        {
            get { return _unitView; }
        }

        public bool isOccupied
        {
            get { return _unit != null; }
        }

        public bool isCorrectlyVisible
        {
            // True only when the price place object under the card's ColorDemands is active in the
            // hierarchy, meaning it and all its parents are active.
            get { return _unitView.ColorDemands.PricePlace.gameObject.activeInHierarchy; }
        }

        public UIBoardItem([NotNull] UnitCardVisual unitView, Point position, int boardPlayerId)
        {
            // Position and player id are stored before the null check, so they are set even when
            // the constructor throws.
            this.position = position;
            this.playerId = boardPlayerId;

            if (unitView == null)
                throw new ArgumentNullException("unitView");

            _unitView = unitView;
            // Clean puts a new cell into the switched-off, unselected, empty state, so a reused
            // card shows nothing from before.
            Clean();
        }

        public bool IsOccupiedByUnitWithId(int id)
        {
            // The short-circuit keeps _unit from being read while it is null.
            return isOccupied && _unit.id == id;
        }

        public int GetUnitId()
        {
            if (!isOccupied)
                throw new InvalidOperationException("GetUnitId on empty cell");

            return _unit.id;
        }

        public void SetUnit([NotNull] IUnit unit)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");

            if (isOccupied)
                throw new InvalidOperationException("Current place is occupied");

            _unit = unit;
            // The card is reset and switched on before the unit is bound, so effects from an
            // earlier unit do not carry over.
            _unitView.GetActionsPlayer().ResetCardAndSwitchOn();
            _unitView.Set(_unit);
        }

        public void Clean()
        {
            // The next-turn mark and selection are cleared as well, so an emptied cell keeps no
            // highlight.
            DeactivateNextTurnMark();
            HideSelection();

            _unit = null;
            _unitView.GetActionsPlayer().ResetCardAndSwitchOff();
        }

        public void MoveUnitTo(UIBoardItem targetBoardItem)
        {
            if (targetBoardItem == null)
                throw new ArgumentNullException("targetBoardItem");

            if (targetBoardItem.isOccupied)
                throw new InvalidOperationException("Target place is occupied");

            // The target is filled before this cell is cleaned. If this cell is empty, SetUnit
            // receives null and throws, and nothing is changed.
            targetBoardItem.SetUnit(_unit);
            Clean();
        }

        public void SwapUnits([NotNull] UIBoardItem targetBoardItem)
        {
            if (targetBoardItem == null)
                throw new ArgumentNullException("targetBoardItem");

            // Each cell must be cleaned before SetUnit because SetUnit rejects occupied cells.
            // With A holding u1 and B holding u2: keep u2, clean B, put u1 in B, clean A, put u2
            // in A. An empty cell on either side makes SetUnit throw on null.
            var unitInTargetCell = targetBoardItem._unit;
            targetBoardItem.Clean();
            targetBoardItem.SetUnit(_unit);
            Clean();
            SetUnit(unitInTargetCell);
        }

        public void ShowSelection()
        {
            _unitView.GetActionsPlayer().ShowSelection();
        }

        public void HideSelection()
        {
            _unitView.GetActionsPlayer().HideSelection();
        }

        public void EngageOn()
        {
            _unitView.GetActionsPlayer().EngageOn();
        }

        public void EngageOff()
        {
            _unitView.GetActionsPlayer().EngageOff();
        }

        public void EnableGrayScale(bool enable)
        {
            _unitView.EnableGrayScale(enable);
        }

        public void ShowInfoWindow()
        {
            if (!isOccupied)
                throw new InvalidOperationException("Show info on empty cell.");

            // The craft window is keyed by the prototype's id, but it also receives the live
            // battle unit and the player's collection info.
            var prototype = _unit.prototypeUnit;
            var info = new WndCardCraftInfo
            {
                unitId = prototype.id,
                userCollectionInfo = Main.Game.GetModel().profileController.collectionInfo,
                battleUnit = _unit
            };
            WndCardCraft.Show(info);
        }

        public bool canActivateNextTurnMark
        {
            get { return _unitView.canActivateTurnMark; }
        }

        public string name { get { return _unitView.name; } }

        public bool CheckUnit(Predicate<IUnit> unitPredicate)
        {
            if (!isOccupied)
                throw new InvalidOperationException("Cell is empty.");

            // Throws on an empty cell instead of passing null to the predicate.
            return unitPredicate(_unit);
        }

        public bool IsUnitHasEffect(EffectTypes effect)
        {
            // Uses CheckUnit, so it also throws on an empty cell.
            return CheckUnit(unit => unit.effects.Any(e => e.type == effect));
        }

        public void ActivateNextTurnMark()
        {
            _unitView.ActivateNextTurn();
        }

        public void DeactivateNextTurnMark()
        {
            _unitView.DeactivateNextTurn();
        }

        public UnitCard.UnitCardEffectsController GetActionsPlayer()
        {
            return _unitView.GetActionsPlayer();
        }

        /// <summary>
        /// A null model unit clears the cell. A unit arriving at an empty cell is placed. The same
        /// id refreshes the view. A different id is a mismatch and throws.
        /// </summary>
        public void Update([CanBeNull] IUnit cellUnit)
        {
            if (cellUnit == null)
            {
                if (isOccupied)
                    Clean();
            }
            else if (_unit == null)
            {
                SetUnit(cellUnit);
            }
            else if (cellUnit.id != _unit.id)
            {
                // Player, position and both ids are logged before the throw so the mismatch can be
                // traced.
                Log.Trace("player: {0}, Position: {1}, Expected id: {2} but got: {3}", playerId, position, _unit.id,
                    cellUnit.id);
                throw new InvalidOperationException("Unexpected unit");
            }
            else // Ids are same
            {
                // Same id: only the reference is replaced and the view re-bound, with no reset, so
                // running card effects are kept.
                _unit = cellUnit;
                _unitView.Set(_unit);
            }
        }

        public void ShowHint(bool show)
        {
            GetActionsPlayer().ShowHint(show);
        }
    }
}
