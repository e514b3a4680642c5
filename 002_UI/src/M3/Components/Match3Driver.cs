using System;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    /// <summary>
    /// The match-3 field on screen: builds it from the server state, turns finger input into moves and plays
    /// the moves of others into the animation composite it is given.
    /// </summary>
    public class Match3Driver : MonoBehaviour
    {
        public event Action<Point> OnMoveStart;
        public event Action<PointsPath> OnMove;
        public event Action<PointsPath> OnMoveEnd;

        public bool isInitialized { get; private set; }

        public void Initialize(IMatch3State state, bool animate)
        {
            throw new NotImplementedException("match-3");
        }

        public void Reset()
        {
            throw new NotImplementedException("match-3");
        }

        public void PauseUserInteractions()
        {
            throw new NotImplementedException("match-3");
        }

        public void M3TurnTimerElapsed()
        {
            throw new NotImplementedException("match-3");
        }

        public void MoveWithBotAnimation(PointsPath path, ICompositeOfAnimations animations)
        {
            throw new NotImplementedException("match-3");
        }

        public void MoveWithOpponentAnimationPartial(PointsPath pathPart, ICompositeOfAnimations animations)
        {
            throw new NotImplementedException("match-3");
        }

        public void PendCompleteMoveAnimationForOpponentWithParts()
        {
            throw new NotImplementedException("match-3");
        }

        public void MakeMatch3CollapseIfNeeded(ICompositeOfAnimations animations)
        {
            throw new NotImplementedException("match-3");
        }

        public void AppendCompareWithLogicState(IMatch3State expected, ICompositeOfAnimations animations)
        {
            throw new NotImplementedException("match-3");
        }

        public void AppendCompareFieldWithVisualState(Field expected, ICompositeOfAnimations animations)
        {
            throw new NotImplementedException("match-3");
        }
    }
}
