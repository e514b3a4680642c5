using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using M3;
using M3.Animations;
using Model;
using Tutorial.Base;
using UI.Battle;
using UI.Battle.VisualModel;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Shows the battle, one card a cell: the units of the boards (the local user's on _userCards, the opponent's on
    /// _opponentCards), the local user's choose row, mana and the heroes' health, each state once the animations before
    /// it have played. A state in which health was lost shows an attack, between the tutorial events
    /// "battle.big.screen.beforeAttack" and "afterAttack". In the units stage a tap selects a card the user can apply;
    /// a unit goes to a free cell of the user's board, a spell or the hero ability to a unit of the opponent's.
    /// </summary>
    public class BattleBoards : BattleHandler
    {
        [SerializeField] public BattleModelEventsHandler _battle;
        [SerializeField] public UnitCardVisual[] _userCards;
        [SerializeField] public UnitCardVisual[] _opponentCards;
        [SerializeField] public UnitCardVisual[] _rowCards;
        [SerializeField] public UILabel _mana;
        [SerializeField] public UILabel _userHealth;
        [SerializeField] public UILabel _opponentHealth;
        [SerializeField] protected float _attackSeconds = 1;
        private readonly Dictionary<long, UIBoardItem[]> _items = new Dictionary<long, UIBoardItem[]>();
        private readonly Dictionary<long, int> _health = new Dictionary<long, int>();
        private UIBoardItem[] _row;
        private IBattleContext _request;
        private long _userId;
        private int _selected = -1;
        private bool _ability;

        private void Awake()
        {
            _userCards.Concat(_opponentCards).Concat(_rowCards).ToList().ForEach(x => x.OnTap += Tap);
        }

        public override void Reset()
        {
            Select(-1);
            _items.Values.SelectMany(x => x).Concat(_row).ToList().ForEach(x => x.Clean());
            _items.Clear();
            _health.Clear();
        }

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _request = request;
            _userId = model.userInfo.userId;
            _row = _rowCards.Select((x, i) => new UIBoardItem(x, new Point(i, 0), (int)_userId)).ToArray();
        }

        public override void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
        {
            OnBattleState(battle, animations);
        }

        public override void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
        {
            animations.AddAnimation(new AnimationOfRoutine(() => Show(battleState)));
        }

        /// <summary>
        /// Red mana on the choose-row cards that cost more than the mana, and those cards greyed out.
        /// </summary>
        public void SetRedManaOnCards(int mana)
        {
            foreach (var item in _row)
            {
                var red = item.isOccupied && item.CheckUnit(x => x.info.mana > mana);
                item.view._mana.color = red ? Color.red : Color.white;
                item.EnableGrayScale(red);
            }
        }

        /// <summary>
        /// The label shows the value at once; it has nothing to animate.
        /// </summary>
        public void SetManaValue(int mana)
        {
            _mana.text = mana.ToString();
        }

        /// <summary>
        /// Lights the units of the opponent's board, the hero ability's targets, when the gems allow it.
        /// </summary>
        public void UseHeroAbility()
        {
            if (!_battle.canApplyAbility)
                return;
            Select(-1);
            _ability = true;
            Opponent().Where(x => x.isOccupied).ToList().ForEach(x => x.ShowHint(true));
            TutorialEvents.Raise(TutorialEvents.TargetsHilited);
        }

        private IEnumerator Show(IBattleState state)
        {
            var attack = state.playersBoards.Any(Hurt);
            if (attack)
                Main.Game.TriggerTutorialEvent("battle.big.screen.beforeAttack");
            foreach (var board in state.playersBoards)
            {
                var items = Items(board.playerId);
                var cells = board.cells.ToList();
                for (var i = 0; i < cells.Count; i++)
                {
                    UpdateItem(items[i], cells[i].unit);
                }
                _health[board.playerId] = board.health;
                (board.playerId == _userId ? _userHealth : _opponentHealth).text = board.health.ToString();
            }
            for (var i = 0; i < _row.Length; i++)
            {
                UpdateItem(_row[i], state.row[i]);
            }
            SetManaValue(state.mana);
            SetRedManaOnCards(state.mana);
            if (attack)
            {
                yield return new WaitForSeconds(_attackSeconds);
                Main.Game.TriggerTutorialEvent("battle.big.screen.afterAttack");
            }
        }

        /// <summary>
        /// A cell or slot that shows another unit is cleaned first: that one died, or was played, in the meantime.
        /// </summary>
        private static void UpdateItem(UIBoardItem item, IUnit unit)
        {
            if (unit != null && item.isOccupied && !item.IsOccupiedByUnitWithId(unit.id))
                item.Clean();
            item.Update(unit);
        }

        /// <summary>
        /// Whether the hero or a unit shown on the board has less health in the state, or the unit is gone.
        /// </summary>
        private bool Hurt(IPlayerBoard board)
        {
            var items = Items(board.playerId);
            return board.health < _health.GetValueOrDefault(board.playerId, board.health) || board.cells
                .Where((x, i) => items[i].isOccupied && items[i].CheckUnit(u => x.unit == null || x.unit.info.health < u.info.health))
                .Any();
        }

        private UIBoardItem[] Items(long playerId)
        {
            UIBoardItem[] items;
            if (!_items.TryGetValue(playerId, out items))
            {
                var cards = playerId == _userId ? _userCards : _opponentCards;
                _items[playerId] = items = cards.Select((x, i) => new UIBoardItem(x, new Point(i, 0), (int)playerId)).ToArray();
            }
            return items;
        }

        private UIBoardItem[] Opponent()
        {
            return _items.Where(x => x.Key != _userId).Select(x => x.Value).FirstOrDefault() ?? new UIBoardItem[0];
        }

        private void Select(int card)
        {
            _selected = card;
            _ability = false;
            for (var i = 0; i < _row.Length; i++)
            {
                if (i == card)
                    _row[i].ShowSelection();
                else
                    _row[i].HideSelection();
            }
            Opponent().ToList().ForEach(x => x.ShowHint(false));
        }

        private void Tap(UnitCardVisual card)
        {
            var row = _battle.chooseRow;
            var slot = Array.IndexOf(_rowCards, card);
            var cell = Array.IndexOf(_userCards, card);
            var target = Array.IndexOf(_opponentCards, card);
            var type = _selected >= 0 && _selected < row.Length ? row[_selected].type : null;
            if (slot >= 0 && slot < row.Length && row[slot].canApply && _row[slot].isOccupied)
            {
                Select(slot);
                TutorialEvents.Raise(TutorialEvents.CardSelected);
            }
            else if (cell >= 0 && type == UnitType.Unit && !Items(_userId)[cell].isOccupied)
            {
                _request.PlaceCard(_selected, cell);
                _row[_selected].MoveUnitTo(Items(_userId)[cell]);
                Select(-1);
                TutorialEvents.Raise(TutorialEvents.CardPlaced);
            }
            else if (target >= 0 && (_ability || type == UnitType.Spell) && Opponent()[target].isOccupied)
            {
                if (_ability)
                    _request.UseHeroAbility(target);
                else
                    _request.PlaceCard(_selected, target);
                Select(-1);
                TutorialEvents.Raise(TutorialEvents.CardPicked);
            }
        }
    }
}
