/*
 * Empty flow event type that carries no data; its type alone is the signal.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class AcceptedNotificationAuthorizationEvent : FlowEvent
    {
    }
}
