using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// This event occurs if the player pressed the privacy button in the legal screen
    /// </summary>
    public class PrivacyPolicyEvent : FlowEvent
    {
    }
}
