/*
 * Memberless flow event; listeners distinguish it only by type.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class HangoutCustomisationButtonEvent : FlowEvent
    {
    }
}
