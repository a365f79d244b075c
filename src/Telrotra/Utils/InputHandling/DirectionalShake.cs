/*
 * A Shake that gives its arguments to the base and overrides the flattening hook to keep x and y
 * and zero z.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class DirectionalShake : Shake, IDirectionalShake
    {
        public DirectionalShake(IInputInteractableConfiguration configuration, Func<PositionAndForward> positionAndForwardFunc) : base(configuration, positionAndForwardFunc)
        {
        }

        protected override Vector3 FlattenIrrelevantAxes(Vector3 vector3)
        {
            return new Vector3(vector3.x, vector3.y,0);
        }

    }
}
