/*
 * Flow event carrying no data; its type is the signal.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class LevelTimeUpEvent : FlowEvent
    {

    }
}
