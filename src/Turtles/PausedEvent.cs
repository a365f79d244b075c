using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Event to pause the game.
    /// </summary>
    public class PausedEvent : FlowEvent
    {
    }
}
