/*
 * Event with no data; listeners react to its type alone.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class CloseBlackScreenEvent : IEvent
    {
        
    }
}
