/*
 * Flow event with no members; subscribers react to its type alone.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class ARMinigameButtonEvent : FlowEvent
    {

    }
}
