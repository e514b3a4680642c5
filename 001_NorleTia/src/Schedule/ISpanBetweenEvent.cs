/*
 * Declares one call that gives a TimeSpan for a given DateTime.
 */
namespace NorleTia.Schedule
{
    using System;

    public interface ISpanBetweenEvent
    {
        TimeSpan GetSpanForTime(DateTime time);
    }
}
