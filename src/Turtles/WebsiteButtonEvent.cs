using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Flow event with no members; listeners react to its type.
    /// </summary>
    public class WebsiteButtonEvent : FlowEvent
    {
    }
}
