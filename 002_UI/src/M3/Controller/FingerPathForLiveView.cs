using System;

namespace M3.Controller
{
    /// <summary>
    /// Cuts the local finger path into live pieces for the opponent's view: OnContinueMove carries the steps not
    /// yet sent, OnEndMove the remaining tail.
    /// </summary>
    public class FingerPathForLiveView
    {
        public event Action<PointsPath> OnContinueMove;
        public event Action<PointsPath> OnEndMove;

        public bool isStarted { get; private set; }

        public void StartMove(Point start)
        {
            throw new NotImplementedException("match-3");
        }

        public void ContinueMove(PointsPath path)
        {
            throw new NotImplementedException("match-3");
        }

        public void EndMove(PointsPath overallPath)
        {
            throw new NotImplementedException("match-3");
        }

        /// <summary>
        /// Drops an open gesture without sending anything.
        /// </summary>
        public void InterruptStartMove()
        {
            throw new NotImplementedException("match-3");
        }
    }
}
