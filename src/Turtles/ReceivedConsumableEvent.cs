/*
 * Carries the consumable data reserved for a turtle and whether reserving the turtle's desired
 * item succeeded.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class ReceivedConsumableEvent : IEvent
    {
        public IConsumableData ConsumableData { get; private set; }
        public bool IsCorrect { get; internal set; }

        public ReceivedConsumableEvent(IConsumableData consumableItem, bool isCorrect)
        {
            IsCorrect = isCorrect;
            this.ConsumableData = consumableItem;
        }
    }
}
