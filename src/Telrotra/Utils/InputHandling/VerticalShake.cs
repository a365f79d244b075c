/*
 * Shake detector that counts only vertical movement in the object's facing frame.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class VerticalShake : Shake, IVerticalShake
    {
        #region constructor
        public VerticalShake(IInputInteractableConfiguration configuration, Func<PositionAndForward> positionAndForwardFunc)
            : base(configuration, positionAndForwardFunc)
        {
        }
        #endregion

        /// <summary>
        /// Dropping x and z turns (0.3, -0.2, 0.1) into (0, -0.2, 0), so reversals and speed
        /// reflect only up and down motion.
        /// </summary>
        protected override Vector3 FlattenIrrelevantAxes(Vector3 vector3)
        {
            //only the vertical components are considered for the vertical shake
            return new Vector3(0, vector3.y, 0);
        }
    }
}
