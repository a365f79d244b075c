/*
 * Empty flow event; subscribers tell it apart by type.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class PrivacyTextButtonEvent : FlowEvent
    {
    }
}
