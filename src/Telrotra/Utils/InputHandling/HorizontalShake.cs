/*
 * A Shake that gives its arguments to the base and overrides the flattening hook to keep only x,
 * zeroing y and z.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class HorizontalShake : Shake, IHorizontalShake
    {
        public HorizontalShake(IInputInteractableConfiguration configuration, Func<PositionAndForward> positionAndForwardFunc) : base(configuration, positionAndForwardFunc)
        {
        }

        protected override Vector3 FlattenIrrelevantAxes(Vector3 vector3)
        {
            return new Vector3(vector3.x, 0, 0);
        }

    }
}
