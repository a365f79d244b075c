/*
 * Flow event that declares nothing; subscribers match on its type.
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class EulaButtonEvent : FlowEvent
    {
    }
}
