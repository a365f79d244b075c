/*
 * Flow event that declares nothing; subscribers match its type.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class SnackPartyButtonEvent : FlowEvent
    {
    }
}
