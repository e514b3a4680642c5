/*
 * Shows one of two turn-timer views, chosen by timer state, and passes progress to it. Show must
 * run before SetValue, which writes to the view Show last picked.
 */
using Model;
using UI.TimerView;
using UnityEngine;

namespace UI.Battle.Timer
{
    /// <summary>
    /// The turn timer view, one per timer state (Units or Match3).
    /// </summary>
    public class TimerAggregator : MonoBehaviour
    {
        [SerializeField] public UITimer _units;
        [SerializeField] public UITimer _match3;
        private UITimer _current;

        public void Show(TimerState state)
        {
            // Hiding both first keeps the previous view from staying visible.
            Hide();
            // Any state other than Units picks the Match3 view.
            _current = state == TimerState.Units ? _units : _match3;
            _current.gameObject.SetActive(true);
        }

        public void SetValue(float progress01, float secondsRemaining)
        {
            _current.Set(progress01, secondsRemaining);
        }

        public void Hide()
        {
            _units.gameObject.SetActive(false);
            _match3.gameObject.SetActive(false);
        }
    }
}
