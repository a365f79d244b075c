/*
 * Flow event with no members; its type alone carries meaning.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class HangoutButtonEvent : FlowEvent
    {
    }
}
