/*
 * Event payload bundling the four tap values (point, consumable, identifier, animation trigger),
 * the same set that the TappedEvent handlers in this code receive.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Events;

namespace Turtles
{
    public class OnTappedConsumableEvent : IEvent
    {
        public Vector3 TappedPoint;
        public Consumable Consumable;
        public string Identifier;
        public string AnimationTrigger;

        public OnTappedConsumableEvent(Vector3 tappedPoint,Consumable consumable,string identifier,string animationTrigger)
        {
            TappedPoint = tappedPoint;
            Consumable = consumable;
            Identifier = identifier;
            AnimationTrigger = animationTrigger;
        }
    }
}
