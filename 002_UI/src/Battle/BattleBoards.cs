using System.Collections.Generic;
using System.Linq;
using M3;
using M3.Animations;
using Model;
using UI.Battle;
using UI.Battle.VisualModel;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// Shows the units of the boards, one card a cell: the local user's on _userCards, the opponent's on _opponentCards.
    /// </summary>
    public class BattleBoards : BattleHandler
    {
        [SerializeField] public UnitCardVisual[] _userCards;
        [SerializeField] public UnitCardVisual[] _opponentCards;
        private readonly Dictionary<long, UIBoardItem[]> _items = new Dictionary<long, UIBoardItem[]>();
        private long _userId;

        public override void Reset()
        {
            _items.Values.SelectMany(x => x).ToList().ForEach(x => x.Clean());
            _items.Clear();
        }

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _userId = model.userInfo.userId;
        }

        public override void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
        {
            OnBattleState(battle, animations);
        }

        public override void OnBattleState(IBattleState battleState, ICompositeOfAnimations animations)
        {
            foreach (var board in battleState.playersBoards)
            {
                UIBoardItem[] items;
                if (!_items.TryGetValue(board.playerId, out items))
                {
                    var cards = board.playerId == _userId ? _userCards : _opponentCards;
                    _items[board.playerId] = items = cards
                        .Select((x, i) => new UIBoardItem(x, new Point(i, 0), (int)board.playerId)).ToArray();
                }
                var cells = board.cells.ToList();
                for (var i = 0; i < cells.Count; i++)
                {
                    items[i].Update(cells[i].unit);
                }
            }
        }
    }
}
