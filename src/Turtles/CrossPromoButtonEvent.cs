/*
 * Flow event with no data; its type alone is matched.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class CrossPromoButtonEvent : FlowEvent
    {

    }
}
