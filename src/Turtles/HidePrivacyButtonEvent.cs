using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Triggers when the privacy button is clicked
    /// </summary>
    public class HidePrivacyButtonEvent : FlowEvent
    {
    }
}
