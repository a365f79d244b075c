/*
 * Immutable event payload with a target Transform, a portrait sprite, normalized borders and a
 * masked flag, all set once in the constructor.
 */
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Graphics;

namespace Turtles
{
    public class ShowIndicatorEvent : IEvent 
    {
        public Transform Target { get; }
        public Sprite Portret { get; }
        public NormalizedBorders Borders { get; }
        public bool Masked { get; }

        public ShowIndicatorEvent(Transform target, Sprite portret, NormalizedBorders borders, bool masked)
        {
            Target = target;
            Portret = portret;
            Borders = borders;
            Masked = masked;
        }
    }
}
