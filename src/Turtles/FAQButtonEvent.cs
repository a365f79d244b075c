/*
 * Empty flow event; its type is the whole signal.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class FAQButtonEvent : FlowEvent
    {
    }
}
