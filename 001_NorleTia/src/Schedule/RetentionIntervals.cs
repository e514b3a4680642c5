/*
 * Supplies the span between events as the base interval divided by the remaining fraction from the
 * decay, so the span grows as the fraction shrinks; for example, 15 minutes at 0.5 gives 30. The
 * fraction is clamped to at least 0.001, which caps the span at 1000 base intervals.
 */
using System;

namespace NorleTia.Schedule {
    public sealed class RetentionIntervals : ISpanBetweenEvent {
        private readonly TimeSpan _interval;
        private Decay _decay = new Decay();

        public RetentionIntervals(DateTime startTime, TimeSpan interval, TimeSpan forgetHalfTime) {
            _decay.halfLife = forgetHalfTime;
            _decay.startTime = startTime;
            _interval = interval;
        }

        public TimeSpan GetSpanForTime(DateTime time) {
            double remainingFraction = _decay.GetRemainingFraction(time);
            remainingFraction = Math.Max(0.001, remainingFraction);

            return TimeSpan.FromMinutes(_interval.TotalMinutes / remainingFraction);
        }
    
    }
}
