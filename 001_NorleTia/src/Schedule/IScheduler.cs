/*
 * Declares one call that schedules a list of EventSchedule holders.
 */
namespace NorleTia.Schedule
{
    using System.Collections.Generic;

    public interface IScheduler
    {
        void Schedule(IList<IEventScheduleHolder> tasks);
    }
}
