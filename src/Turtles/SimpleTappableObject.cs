/*
 * Tappable that raises a parameterless OnTap event before running the base tap handling.
 */
using System;
using UnityEngine;

namespace Turtles
{
    public sealed class SimpleTappableObject : TappableObjectBase
    {
        public event Action OnTap;
        
        public override void Tap(Vector3 tappedPoint, Collider collider)
        {
            OnTap?.Invoke();
            base.Tap(tappedPoint, collider);
        }
    }
}
