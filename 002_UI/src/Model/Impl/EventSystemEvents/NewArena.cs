/*
 * Exposes the arena id from the event, read as a 64-bit value and narrowed to int.
 */
using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    public class NewArena : Event
    {
        public readonly int newArenaId;

        public NewArena(IEvent evt) : base(evt)
        {
            newArenaId = (int)parameters.GetInt64("arenaId");
        }
    }
}
