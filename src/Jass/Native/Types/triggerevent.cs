using DotaHIT.Jass.Native.Events;

namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// An event registered on a trigger; its source (a timer, a chat filter) stays with it.
    /// </summary>
    public class triggerevent : agent
    {
        public readonly trigger trigger;
        public readonly object source;

        public triggerevent(trigger trigger)
        {
            this.trigger = trigger;
        }

        public triggerevent(trigger trigger, object source) : this(trigger)
        {
            this.source = source;
        }

        /// <summary>
        /// Runs the trigger's actions with the event's data on the trigger stack, unless the
        /// trigger is disabled.
        /// </summary>
        public void OnEvent(object sender, DHJassEventArgs e)
        {
            if (trigger.Enabled)
                DHJassExecutor.Run(e.args, trigger.actions.ToArray());
        }
    }
}
