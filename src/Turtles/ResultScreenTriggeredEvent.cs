/*
 * Memberless flow event; listeners match only on its type.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class ResultScreenTriggeredEvent : FlowEvent
    {
    }
}
