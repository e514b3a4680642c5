/*
 * Spaces out a list of event times so that consecutive events stay at least a given span apart and
 * at most a set capacity of them fall in each fixed-length interval. SetNextEvent must come before
 * SetupInterval, which opens the first interval at that time. Process then runs each event through
 * Apply and the interval bookkeeping, and all of these share the next-free time.
 */
using System;

namespace NorleTia.Schedule {
    public class Period {
        #region ADDITIONAL STATE

        private DateTime _nextEvent;

        private DateTime _intervalStart;
        private TimeSpan _intervalSpan;
        private int _intervalCapacity;

        private int _eventsInInterval;

        #endregion

        #region COMMANDS

        public void SetNextEvent(DateTime nextEvent) {
            _nextEvent = nextEvent;
        }

        public void SetupInterval(TimeSpan intervalSpan, int intervalCapacity) {
            // The interval begins at the current next-free time, so SetNextEvent must be called
            // first.
            _intervalStart = _nextEvent;
            _intervalSpan = intervalSpan;
            _intervalCapacity = intervalCapacity;
            _eventsInInterval = 0;
        }

        public void Process(EventTimeList eventTimeList, ISpanBetweenEvent spanBetweenEvents) {
            if (spanBetweenEvents == null) {
                throw new ArgumentNullException("spanBetweenEvents");
            }
            
            foreach (EventTime evnt in eventTimeList) {
                Apply(evnt, spanBetweenEvents.GetSpanForTime(evnt.time));
            }
        }

        public void Process(EventTimeList eventTimeList, TimeSpan spanBetweenEvents) {
            foreach (EventTime evnt in eventTimeList) {
                Apply(evnt, spanBetweenEvents);
            }
        }

        private static DateTime MaxDate(DateTime a, DateTime b) {
            if (a > b) {
                return a;
            }
            return b;
        }

        private void Apply(EventTime evnt, TimeSpan minimumSpan) {
            if (evnt.canBeRescheduled && evnt.time < _nextEvent) {
                evnt.time = _nextEvent;
            }

            // The next-free time advances by the span from whichever is later, the event or the
            // previous next-free time. Example: with next-free 10:00 and a span of 30 min, a
            // reschedulable event at 9:00 moves to 10:00 and next-free becomes 10:30; a fixed
            // event at 11:00 stays put and next-free becomes 11:30.
            _nextEvent = MaxDate(evnt.time + minimumSpan, _nextEvent + minimumSpan);
            ProcessInterval(_nextEvent);
        }

        private void ProcessInterval(DateTime when) {
            CheckIntervalSpan(when);
            AddEventToIntervalAndCheckForOverflow();
        }

        private void AddEventToIntervalAndCheckForOverflow() {
            _eventsInInterval = _eventsInInterval + 1;
            // When the count reaches capacity, the next-free time jumps to the following
            // interval's start; for example, this happens on the fifth event when capacity is 5. A
            // capacity of zero or less triggers the jump on every event.
            if (_eventsInInterval < _intervalCapacity) {
                return;
            }

            _eventsInInterval = 0;
            _intervalStart = _intervalStart + _intervalSpan;
            _nextEvent = _intervalStart;
        }

        private void CheckIntervalSpan(DateTime when) {
            if (_intervalStart + _intervalSpan > when) {
                return;
            }

            // NOT when < _intervalStart + _intervalSpan
            // instead we move interval to the closest one, the one that holds when, and the next
            // free time stays when

            double intervalCounter = Math.Floor((when - _intervalStart).TotalMinutes / _intervalSpan.TotalMinutes);
            _intervalStart = _intervalStart + TimeSpan.FromMinutes(_intervalSpan.TotalMinutes * intervalCounter);
            _eventsInInterval = 0;
        }

        #endregion

    }
}
