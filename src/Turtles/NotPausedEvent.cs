using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Event to resume the game.
    /// </summary>
    public class NotPausedEvent : FlowEvent
    {
    }
}
