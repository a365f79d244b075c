/*
 * Flow event with no members; only its type matters.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class PressedStickersButtonEvent : FlowEvent
    {
        
    }
}
