/*
 * Flow event without data; its type alone is the signal.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class ReplayButtonEvent : FlowEvent
    {
    }
}
