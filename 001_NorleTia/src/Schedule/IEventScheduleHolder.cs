/*
 * Declares an object that carries a readable and writable EventSchedule.
 */
namespace NorleTia.Schedule
{
    public interface IEventScheduleHolder
    {
        EventSchedule eventSchedule { get; set; }
    }
}
