/*
 * Event with no data; its parameterless constructor sets nothing.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class UnlockedCustomisableEvent : IEvent
    {
        public UnlockedCustomisableEvent ()
        {

        }
    }
}
