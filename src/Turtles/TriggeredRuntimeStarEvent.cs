/*
 * Declares an IEvent type with no members, so raising it signals by its type alone.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class TriggeredRuntimeStarEvent : IEvent
    {
    }
}
