/*
 * Flow event carrying no data; its type alone matters.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class SnackPartyIntroFinishedEvent : FlowEvent
    {
    }
}
