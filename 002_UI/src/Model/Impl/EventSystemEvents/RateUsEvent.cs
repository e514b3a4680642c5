/*
 * Reads the rate-us stage and action from the event parameters, parsing the action string by
 * lower-case name with Undefined passed as the fallback.
 */
using NorleTia;
using Model.Events;

namespace Model.Impl.EventSystemEvents
{
    public class RateUsEvent : Event
    {
        public readonly int stage;
        public readonly Action type;

        public RateUsEvent(IEvent evt) : base(evt)
        {
            stage = (int)parameters.GetInt64("stage");
            type = EnumUtils.GetValueByLowerCaseString(parameters.GetString("action"), Action.Undefined);
        }

        public enum Action
        {
            Undefined,
            Like,
            Rate,
        }
    }
}
