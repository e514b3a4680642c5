/*
 * Runs each added scheduler in insertion order over the same task list, so later schedulers see
 * schedules already replaced by earlier ones.
 */
namespace NorleTia.Schedule
{
    using System.Collections.Generic;

    public sealed class CompositionOfSchedulers : IScheduler
    {
        private List<IScheduler> _list = new List<IScheduler>();

        #region Public Methods

        public void Add(IScheduler s)
        {
            _list.Add(s);
        }

        #region IScheduler Members

        public void Schedule(IList<IEventScheduleHolder> tasks)
        {
            _list.ForEach(s =>
            {
                s.Schedule(tasks);
            } );
        }
        #endregion

        #endregion
    }
}
