/*
 * Shows and runs the battle turn countdown from server timer snapshots. Each OnTimers call prefers
 * the local user's running timer, then the opponent's, and restarts a single coroutine that fills
 * _view. When the countdown ends, the battle or match-3 component is told the turn time has
 * elapsed, chosen by the timer state. A speed-up flag on the user's timer opens a presence window.
 */
using System;
using System.Collections;
using System.Linq;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using M3.Animations;
using Model;
using Model.Impl;
using UI.Battle;
using UI.Battle.Timer;
using UI.Windows.Match3;
using UnityEngine;

namespace Battle
{
    public class TimerController : BattleHandler
    {
        [SerializeField] public BattleModelEventsHandler _battleComponent;
        [SerializeField] public Battle.Match3.BattleMatch3Component _match3Component;
        [SerializeField] public TimerAggregator _view;
        private IGameModel _model;
        /// <summary>
        /// Used only to send the user-active signal from the presence window; it is null after
        /// Reset, so a late button press sends nothing.
        /// </summary>
        private IBattleContext _request;

        public override void OnBattleRequest(IGameModel model, IBattleContext request)
        {
            base.OnBattleRequest(model, request);
            _model = model;
            _request = request;
        }

        public override void Reset()
        {
            _model = null;
            _request = null;
            InterruptTimersAndHideView();
        }

        public override void OnTimers(ITimerInfo timerInfo, ICompositeOfAnimations animations)
        {
            base.OnTimers(timerInfo, animations);
            // First throws if nothing matches, so the snapshot must hold the local user's timer
            // and at least one other; with several others, the first one is taken.
            IUserTimerInfo user = timerInfo.timers.First(x => x.userId == _model.userInfo.userId);
            IUserTimerInfo enemy = timerInfo.timers.First(x => x.userId != _model.userInfo.userId);
            SetupUserPresentWnd(user);
            if (user.state != TimerState.Disabled)
            {
                ProcessUserTimer(user);
                return;
            }

            if (enemy.state != TimerState.Disabled)
            {
                ProcessUserTimer(enemy);
                return;
            }

            InterruptTimersAndHideView();
        }


        private void SetupUserPresentWnd(IUserTimerInfo userTimer)
        {
            // While the user's timer is sped up, a window asks whether the user is present and
            // reports activity through OnUserPressedIAmHere; any other snapshot closes that
            // window.
            if (userTimer.isSpeedUp)
            {
                WinManager.instance.ShowWindow(new WndAreYouHereInfo(OnUserPressedIAmHere));
                return;
            }

            if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.AreYouHere))
                WinManager.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
        }

        private void OnUserPressedIAmHere()
        {
            if (_request != null)
            {
                _request.SendUserIsActive();
            }
        }

        [InspectorButton, UsedImplicitly]
        private void TestTimer()
        {
            InterruptTimersAndHideView();
            _view.Show(TimerState.Match3);
            _view.SetValue(0f, 5f);
            StartCoroutine(TimerRoutine(5f, 5f, Reset));
        }

        private void StartTimer(IUserTimerInfo timerInfo, Action onEnd)
        {
            // Stopping all coroutines keeps only one countdown alive, so an earlier timer's onEnd
            // cannot fire after a newer snapshot.
            InterruptTimersAndHideView();
            _view.Show(timerInfo.state);
            _view.SetValue(0f, timerInfo.remaining);
            StartCoroutine(TimerRoutine(timerInfo.totalDuration, timerInfo.remaining, onEnd));
        }

        private void InterruptTimersAndHideView()
        {
            _view.Hide();
            StopAllCoroutines();
        }

        private void ProcessUserTimer(IUserTimerInfo userTimer)
        {
            switch (userTimer.state)
            {
                case TimerState.Disabled:
                    InterruptTimersAndHideView();
                    if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.AreYouHere))
                        WinManager.instance.CloseWindow((M3WindowType)EWindowType.AreYouHere);
                    break;
                case TimerState.Units:
                    StartTimer(userTimer, _battleComponent.OnUserTurnTimeElapsed);
                    break;
                case TimerState.Match3:
                    StartTimer(userTimer, _match3Component.OnM3TurnTimerElapsed);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        private IEnumerator TimerRoutine(float duration, float remaining, Action onEnd)
        {
            // Rebuilds the start from the server's remaining time so the local clock reaches
            // endTime exactly when remaining runs out. Example: duration 30 and remaining 10 give
            // elapsed 20, startTime now - 20 and endTime now + 10, so the first frame shows
            // progress 0.667 with 10 seconds left.
            float elapsed = duration - remaining;
            float now = Time.time;
            float startTime = now - elapsed;
            float endTime = startTime + duration;

            while (endTime > Time.time)
            {
                float progress = (Time.time - startTime) / duration;

                // If remaining is larger than duration, the start lies in the future and progress
                // is negative, so the loop exits at once and onEnd fires immediately.
                if (progress < 0 || 1 < progress)
                    break;

                _view.SetValue(progress, duration * (1f - progress));
                yield return null;
            }

            _view.Hide();
            // Runs after hiding, and only if neither a newer timer nor Reset stopped the
            // coroutine.
            onEnd.Fire();
        }
    }
}
