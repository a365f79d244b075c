using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// This event occurs if the player has agreed to the legal stuff and the activity can 
    /// continue.
    /// </summary>
    public class AcceptedLegalEvent : FlowEvent
    {
    }
}
