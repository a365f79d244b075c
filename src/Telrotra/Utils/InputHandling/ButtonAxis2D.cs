/*
 * Extends Button with a 2D value read from a second function. The overridden Update first lets the
 * base class refresh the button state and then refreshes the axis, each at most once per frame.
 * The axis is read whether or not the button is down.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A button that also gives a 2D axis value read from a function
    /// </summary>
    public class ButtonAxis2D : Button, IButtonAxis2D
    {
        readonly Func<Vector2> valueFunc;
        Vector2 previousPosition;
        Vector2 currentPosition;
        /// <summary>
        /// This frame marker is kept separate from the base class's own private one, so the axis
        /// and button guards track frames independently.
        /// </summary>
        int lastUpdatedFrame;

        public Vector2 Axis => currentPosition;
        public Vector2 AxisDelta => currentPosition - previousPosition;

        public float AxisX => Axis.x;
        public float AxisY => Axis.y;
        public float AxisDeltaX => AxisDelta.x;
        public float AxisDeltaY => AxisDelta.y;
        /// <summary>
        /// The direction flags use a 0.5 threshold on each component. For example, (0.6, -0.2)
        /// gives AxisUp true and the other three false.
        /// </summary>
        public bool AxisUp => AxisY >= .5f;
        public bool AxisLeft => AxisX <= -.5f;
        public bool AxisDown => AxisY <= -.5f;
        public bool AxisRight => AxisX >= .5f;


        public ButtonAxis2D(IInputInteractableConfiguration configuration, Func<bool> downFunc,
            Func<Vector2> valueFunc) : base(configuration, downFunc)
        {
            this.valueFunc = valueFunc;
        }

        public override void Update()
        {
            base.Update();

            if (Time.frameCount > lastUpdatedFrame)
            {
                previousPosition = currentPosition;
                currentPosition = valueFunc.Invoke();

                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
