/*
 * Flow event with no members; its type is the signal.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class SettingsButtonEvent : FlowEvent
    {
    }
}
