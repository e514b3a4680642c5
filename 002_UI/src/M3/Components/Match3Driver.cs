using System;
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using NorleTia;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// The match-3 field on screen: builds it from the server state (one gem object a cell, named by its colour),
    /// turns finger input into moves and plays the moves of others into the animation composite it is given. The
    /// field changes when those animations play, so the compare steps see the field the earlier ones left.
    /// </summary>
    public class Match3Driver : MonoBehaviour
    {
        [SerializeField] protected float _stepSeconds = 0.1f;

        private Field _field;
        private GameObject[,] _gems;
        private Match3FieldPathHilite _trail;
        private PointsPath _path;
        private PointsPath _opponentPath = new PointsPath();
        private PointsPath _allowed;
        private int _partsToPlay;
        private bool _completePending;
        private bool _paused = true;

        public event Action<Point> OnMoveStart;
        public event Action<PointsPath> OnMove;
        public event Action<PointsPath> OnMoveEnd;

        public bool isInitialized { get; private set; }

        /// <summary>
        /// The field as the gems on screen show it; null before Initialize.
        /// </summary>
        public Field field
        {
            get { return _field; }
        }

        /// <summary>
        /// Input stays paused until ResumeUserInteractions unless allowUserInteractions.
        /// </summary>
        public void Initialize(IMatch3State state, bool allowUserInteractions)
        {
            Reset();
            Build(state.field);
            isInitialized = true;
            _paused = !allowUserInteractions;
        }

        public void Reset()
        {
            Build(null);
            isInitialized = false;
            PauseUserInteractions();
            _opponentPath = new PointsPath();
            _partsToPlay = 0;
            _completePending = false;
        }

        /// <summary>
        /// Drops an open gesture; no move event comes until ResumeUserInteractions.
        /// </summary>
        public void PauseUserInteractions()
        {
            _paused = true;
            _path = null;
            _allowed = null;
            ShowTrail(new PointsPath());
        }

        public void ResumeUserInteractions()
        {
            _paused = !isInitialized;
        }

        /// <summary>
        /// Until the next move or pause, only the cells of the path may be played; that move is the tutorial's
        /// correct one.
        /// </summary>
        public void BlockMatch3Field(PointsPath allowed)
        {
            _allowed = allowed;
        }

        /// <summary>
        /// The finger touches a cell: a gem there starts a move.
        /// </summary>
        public void FingerDown(Point cell)
        {
            if (_paused || IsBlocked(cell) || !_field.CanExtend(new PointsPath(), cell))
            {
                return;
            }
            _path = new PointsPath { cell };
            ShowTrail(_path);
            OnMoveStart.Fire(cell);
        }

        /// <summary>
        /// The finger reaches a cell: a gem that may follow the path joins it. OnMove comes once the path is a move.
        /// </summary>
        public void FingerMove(Point cell)
        {
            if (_paused || _path == null || IsBlocked(cell) || !_field.CanExtend(_path, cell))
            {
                return;
            }
            _path.Add(cell);
            ShowTrail(_path);
            if (_field.IsMove(_path))
            {
                OnMove.Fire(_path.Clone());
            }
        }

        /// <summary>
        /// The finger lifts: a move is played, the tutorial hears of its collapse, and it ends with OnMoveEnd; a shorter
        /// path is dropped.
        /// </summary>
        public void FingerUp()
        {
            if (_paused || _path == null)
            {
                return;
            }
            var path = _path;
            _path = null;
            ShowTrail(new PointsPath());
            if (_field.IsMove(path))
            {
                _paused = true;
                TakeGems(path);
                Fall();
                Main.Game.TriggerTutorialEvent("match3.afterCollapse");
                if (_allowed != null)
                {
                    _allowed = null;
                    Main.Game.TriggerTutorialEvent("correctMatch3Move");
                }
                OnMoveEnd.Fire(path);
            }
        }

        /// <summary>
        /// Ends a gesture in progress as the finger's lift would, then keeps input paused.
        /// </summary>
        public void M3TurnTimerElapsed()
        {
            FingerUp();
            PauseUserInteractions();
        }

        /// <summary>
        /// The bot's whole move: its path is drawn, then its gems are taken.
        /// </summary>
        public void MoveWithBotAnimation(PointsPath path, ICompositeOfAnimations animations)
        {
            MoveWithOpponentAnimationPartial(path, animations);
            PendCompleteMoveAnimationForOpponentWithParts();
        }

        /// <summary>
        /// Draws these steps of the opponent's path, one a step.
        /// </summary>
        public void MoveWithOpponentAnimationPartial(PointsPath pathPart, ICompositeOfAnimations animations)
        {
            _partsToPlay++;
            animations.AddAnimation(new AnimationOfRoutine(() => PlayOpponentPart(pathPart)));
        }

        /// <summary>
        /// Takes the gems of the opponent's path once its drawn parts have played.
        /// </summary>
        public void PendCompleteMoveAnimationForOpponentWithParts()
        {
            _completePending = true;
            if (_partsToPlay == 0)
            {
                CompleteOpponentMove();
            }
        }

        /// <summary>
        /// The gems above the holes fall, when there are any; then the tutorial hears of the collapse.
        /// </summary>
        public void MakeMatch3CollapseIfNeeded(ICompositeOfAnimations animations)
        {
            animations.AddAnimation(new AnimationOfRoutine(PlayFall));
        }

        /// <summary>
        /// Fills the holes from the expected state; any other difference is logged and the field rebuilt from it.
        /// </summary>
        public void AppendCompareWithLogicState(IMatch3State expected, ICompositeOfAnimations animations)
        {
            animations.AddAnimation(new AnimationOfRoutine(() => PlayRefill(expected.field)));
        }

        /// <summary>
        /// Compares the gems on screen with the expected field; a difference is logged and the field rebuilt from it.
        /// </summary>
        public void AppendCompareFieldWithVisualState(Field expected, ICompositeOfAnimations animations)
        {
            animations.AddAnimation(new AnimationOfRoutine(() => PlayCompare(expected)));
        }

        private IEnumerator PlayOpponentPart(PointsPath part)
        {
            foreach (var p in part)
            {
                _opponentPath.Add(p);
                ShowTrail(_opponentPath);
                yield return new WaitForSeconds(_stepSeconds);
            }
            if (--_partsToPlay == 0 && _completePending)
            {
                CompleteOpponentMove();
            }
        }

        private void CompleteOpponentMove()
        {
            _completePending = false;
            TakeGems(_opponentPath);
            ShowTrail(_opponentPath = new PointsPath());
        }

        private IEnumerator PlayFall()
        {
            if (Fall() > 0)
            {
                yield return new WaitForSeconds(_stepSeconds);
            }
            Main.Game.TriggerTutorialEvent("match3.afterCollapse");
        }

        private bool IsBlocked(Point cell)
        {
            return _allowed != null && !_allowed.Contains(cell);
        }

        private IEnumerator PlayRefill(Field expected)
        {
            var filled = _field.FillHoles(expected);
            filled.ForEach(PutGem);
            Compare(_field.ToString(), expected);
            if (filled.Count > 0)
            {
                yield return new WaitForSeconds(_stepSeconds);
            }
        }

        private IEnumerator PlayCompare(Field expected)
        {
            Compare(string.Concat(_field.cells.Select(p => _gems[p.x, p.y] ? _gems[p.x, p.y].name[0] : '.')), expected);
            yield break;
        }

        private void Compare(string actual, Field expected)
        {
            if (actual != expected.ToString())
            {
                Log.Error("Match-3 field {0} differs from the server's {1}", actual, expected);
                Build(expected);
            }
        }

        private void Build(Field field)
        {
            if (_gems != null)
            {
                foreach (var gem in _gems)
                {
                    Destroy(gem);
                }
            }
            _field = field == null ? null : field.Clone();
            _gems = field == null ? null : new GameObject[field.width, field.height];
            _field?.cells.ForEach(PutGem);
        }

        private void PutGem(Point p)
        {
            var gem = new GameObject(_field[p].ToString());
            gem.transform.parent = transform;
            gem.transform.localPosition = new Vector3(p.x, p.y, 0);
            gem.AddComponent<Match3GemTouch>().driver = this;
            _gems[p.x, p.y] = gem;
        }

        private void TakeGems(PointsPath path)
        {
            _field.Remove(path);
            foreach (var p in path)
            {
                Destroy(_gems[p.x, p.y]);
                _gems[p.x, p.y] = null;
            }
        }

        private int Fall()
        {
            var falls = _field.Collapse();
            foreach (var fall in falls)
            {
                var gem = _gems[fall.Key.x, fall.Key.y];
                _gems[fall.Key.x, fall.Key.y] = null;
                _gems[fall.Value.x, fall.Value.y] = gem;
                gem.transform.localPosition = new Vector3(fall.Value.x, fall.Value.y, 0);
            }
            return falls.Count;
        }

        private void ShowTrail(PointsPath path)
        {
            if (!_trail)
            {
                _trail = new GameObject("trail").AddComponent<Match3FieldPathHilite>();
                _trail.transform.parent = transform;
            }
            _trail.Setup(path);
            _trail.ShowEffect();
        }
    }

    /// <summary>
    /// A gem's touch, the finger input of its cell (the gem stands at its cell): pressed it starts a move, reached by the
    /// dragging finger it joins the move, released it ends the move.
    /// </summary>
    public class Match3GemTouch : MonoBehaviour
    {
        public Match3Driver driver;

        private Point cell
        {
            get { return new Point((int)transform.localPosition.x, (int)transform.localPosition.y); }
        }

        [UsedImplicitly]
        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                driver.FingerDown(cell);
            }
            else
            {
                driver.FingerUp();
            }
        }

        [UsedImplicitly]
        private void OnDragOver(GameObject dragged)
        {
            driver.FingerMove(cell);
        }
    }
}
