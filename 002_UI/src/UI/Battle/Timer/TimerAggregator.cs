using System;
using Model;
using UnityEngine;

namespace UI.Battle.Timer
{
    /// <summary>
    /// The turn timer view, one per timer state (Units or Match3).
    /// </summary>
    public class TimerAggregator : MonoBehaviour
    {
        public void Show(TimerState state)
        {
            throw new NotImplementedException("battle");
        }

        public void SetValue(float progress01, float secondsRemaining)
        {
            throw new NotImplementedException("battle");
        }

        public void Hide()
        {
            throw new NotImplementedException("battle");
        }
    }
}
