using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Event to trigger viewing of the summary of changes
    /// </summary>
    public class SummaryOfChangesEvent : FlowEvent
    {
    }
}
