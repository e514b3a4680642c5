using System;
using System.Linq;

namespace M3.Controller
{
    /// <summary>
    /// Cuts the local finger path into live pieces for the opponent's view: OnContinueMove carries the steps not
    /// yet sent, OnEndMove the remaining tail.
    /// </summary>
    public class FingerPathForLiveView
    {
        private int _sent;

        public event Action<PointsPath> OnContinueMove;
        public event Action<PointsPath> OnEndMove;

        public bool isStarted { get; private set; }

        public void StartMove(Point start)
        {
            isStarted = true;
            _sent = 0;
        }

        public void ContinueMove(PointsPath path)
        {
            if (path.Count > _sent)
            {
                var steps = new PointsPath(path.Skip(_sent));
                _sent = path.Count;
                OnContinueMove.Fire(steps);
            }
        }

        public void EndMove(PointsPath overallPath)
        {
            isStarted = false;
            OnEndMove.Fire(new PointsPath(overallPath.Skip(_sent)));
        }

        /// <summary>
        /// Drops an open gesture without sending anything.
        /// </summary>
        public void InterruptStartMove()
        {
            isStarted = false;
        }
    }
}
