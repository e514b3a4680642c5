using System;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components;
using Model;
using Model.Impl.Battle;
using NorleTia;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// The scene hub that takes battle-request events and calls the BattleHandler callbacks.
    /// </summary>
    public class BattleModelEventsHandler : MonoBehaviour
    {
        [SerializeField] public Match3Driver _driver;
        private IGameModel _model;
        private BattleRequest _request;
        private BattleHandler[] _handlers;
        private AnimationPlayer _player;
        private bool _hasState;

        /// <summary>
        /// Every BattleHandler in the scene gets the model's active request.
        /// </summary>
        [UsedImplicitly]
        private void Start()
        {
            _model = Main.Game.GetModel();
            _request = (BattleRequest)_model.activeBattleRequest;
            _player = this.GetOrAddComponent<AnimationPlayer>();
            _handlers = FindObjectsOfType<BattleHandler>();
            Array.ForEach(_handlers, x => x.OnBattleRequest(_model, _request));
        }

        /// <summary>
        /// Each battle notification goes to the handlers with a composite of its own, queued after the earlier ones.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            object e;
            while (_request != null && (e = _request.TakeEvent(_model.userInfo.userId)) != null)
            {
                var animations = new AnimationsPlayedOneByOne();
                Handle(e, animations);
                _player.AddAnimation(animations);
            }
        }

        private void Handle(object e, AnimationsPlayedOneByOne animations)
        {
            var state = e as IBattleState;
            var turn = e as IUserMatch3FinalTurn;
            var part = e as IUserMatch3PatrialTurn;
            var action = e as IDoAction;
            var timers = e as ITimerInfo;
            foreach (var handler in _handlers)
            {
                if (state != null && !_hasState)
                    handler.OnInitialState(state, animations);
                else if (state != null)
                    handler.OnBattleState(state, animations);
                else if (turn != null)
                    handler.OnUserMatch3FinalTurn(turn, animations);
                else if (part != null)
                    handler.OnUserMatch3PartialTurn(part, animations);
                else if (action != null)
                    handler.OnDoAction(action, animations);
                else if (timers != null)
                    handler.OnTimers(timers, animations);
            }
            _hasState |= state != null;
            // The local user's own move is on screen already; the holes it left fill from the server's state.
            if (turn != null && turn.userId == _model.userInfo.userId)
                _driver.AppendCompareWithLogicState(turn.resultingState, animations);
            // Input opens once the queued animations have played.
            if (action != null && action.action == BattleAction.Match3Move)
                animations.AppendAction(_driver.ResumeUserInteractions);
            if (e is BattleEnd)
                animations.AppendAction(EndBattle);
        }

        /// <summary>
        /// The handlers are reset and the lobby shows the battle's result.
        /// </summary>
        private void EndBattle()
        {
            Array.ForEach(_handlers, x => x.Reset());
            _request = null;
            _model.ClearBattleRequest();
            _model.viewController.SetView(GameViews.MainMenu, true, false, null);
        }

        /// <summary>
        /// The local card-placement timer ran out: ends the user's unit turn.
        /// </summary>
        public void OnUserTurnTimeElapsed()
        {
            _request.StartMatch3Timer();
        }
    }
}
