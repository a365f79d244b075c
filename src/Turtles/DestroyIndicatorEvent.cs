/*
 * Immutable event payload carrying one Transform, set once in the constructor and exposed
 * read-only.
 */
using UnityEngine;
using Telrotra.Utils.Events;

namespace Turtles
{
    public class DestroyIndicatorEvent : IEvent 
    {
        public Transform Transform { get; }

        public DestroyIndicatorEvent(Transform transform)
        {
            Transform = transform;
        }
    }
}
