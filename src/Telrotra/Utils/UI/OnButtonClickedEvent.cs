/*
 * An event that carries the string identifier of a clicked button, set once in the constructor.
 */
using Telrotra.Utils.Events;

namespace Telrotra.Utils.UI
{
    public class OnButtonClickedEvent : IEvent
    {
        public string Identifier;

        public OnButtonClickedEvent(string identifier)
        {
            Identifier = identifier;
        }
    }
}
