/*
 * Empty flow event; only its type carries meaning.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class SewerAssaultButtonEvent : FlowEvent
    {
    }
}
