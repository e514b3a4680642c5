using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    /// <summary>
    /// While active and not completed, lobby chests that are not ready can only be opened for pay.
    /// </summary>
    public class ChestBattle : Event
    {
        public ChestBattle(IEvent evt) : base(evt)
        {
        }
    }
}
