/*
 * Flow event without members; only its type carries meaning.
 */
using Telrotra.Utils.Flow;

namespace Turtles
{
    public class CreditsScreenEvent : FlowEvent
    {

    }
}
