using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components;
using Model;
using Model.Impl.Battle;
using NorleTia;
using Tutorial.Base;
using Tutorial.EventTriggers;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// The scene hub that takes battle-request events and calls the BattleHandler callbacks. It is the battle the
    /// tutorial sees, raised with each state.
    /// </summary>
    public class BattleModelEventsHandler : MonoBehaviour, ITutorialBattle
    {
        [SerializeField] public Match3Driver _driver;
        [SerializeField] public BattleBoards _boards;
        private IGameModel _model;
        private BattleRequest _request;
        private BattleHandler[] _handlers;
        private AnimationPlayer _player;
        private IBattleState _state;
        private TimerState _stage;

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
                if (state != null && _state == null)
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
            if (state != null)
            {
                _state = state;
                TutorialEvents.Raise(TutorialEvents.Battle, this);
            }
            if (action != null)
                this.action = action.action;
            // The local user's turn moves between its units and match-3 stages.
            if (_request.timerState != _stage)
                TutorialEvents.Raise(TutorialEvents.BattleStage, _stage = _request.timerState);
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

        /// <summary>
        /// The tutorial's battle ends with the scene.
        /// </summary>
        [UsedImplicitly]
        private void OnDestroy()
        {
            TutorialEvents.Raise(TutorialEvents.Battle);
        }

        public bool isTutorialTurn =>
            _state.gameType == GameTypes.Tutorial && _state.currentPlayer == _model.userInfo.userId;

        public IEnumerable<string> hints => _state.tutorialHints.Keys;

        public BattleAction action { get; private set; }

        /// <summary>
        /// Only in the units stage; a card can be applied when the mana pays for it and it has a place: a unit a free
        /// cell on the user's board, a spell a unit on the opponent's.
        /// </summary>
        public (UnitType? type, bool canApply)[] chooseRow => action != BattleAction.UnitChoose
            ? new (UnitType?, bool)[0]
            : _state.row.Select(x => (x?.prototypeUnit.type, x != null && x.info.mana <= _state.mana && HasPlace(x))).ToArray();

        private bool HasPlace(IUnit card)
        {
            var spell = card.prototypeUnit.type == UnitType.Spell;
            return _state.playersBoards.Any(x => (x.playerId == _model.userInfo.userId) != spell && x.cells.Any(c => (c.unit != null) == spell));
        }

        public bool canApplyAbility => action == BattleAction.UnitChoose && _state.canApplyAbility;

        public void SetRedManaOnCards()
        {
            _boards.SetRedManaOnCards(_state.mana);
        }

        /// <summary>
        /// The mana label has nothing to animate, so animate is not used.
        /// </summary>
        public void SetManaValue(int mana, bool animate)
        {
            _boards.SetManaValue(mana);
        }

        /// <summary>
        /// The gems have no look to dim, so the value is not used.
        /// </summary>
        public void BlockMatch3Field(string hintName, float value)
        {
            _driver.BlockMatch3Field(_state.tutorialHints[hintName]);
        }
    }
}
