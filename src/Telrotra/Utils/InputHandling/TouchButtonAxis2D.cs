/*
 * Extends a touch button with a two-dimensional position read from axisFunc. The position is
 * sampled at most once per frame, and AxisDelta is the change between the last two samples.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class TouchButtonAxis2D : TouchButton, ITouchButtonAxis2D
    {
        #region IAxis2D Properties
        public Vector2 Axis { get { return currentPosition; } }

        public Vector2 AxisDelta { get { return currentPosition - previousPosition; } }

        public float AxisX => Axis.x;

        public float AxisY => Axis.y;

        public float AxisDeltaX => AxisDelta.x;

        public float AxisDeltaY => AxisDelta.y;

        /// <summary>
        /// Each flag compares one component against 0.5; for example a position of (0.6, 0.2) sets
        /// only AxisRight.
        /// </summary>
        public bool AxisUp => AxisY >= .5f;

        public bool AxisLeft => AxisX <= -.5f;

        public bool AxisDown => AxisY <= -.5f;

        public bool AxisRight => AxisX >= .5f;
        #endregion

        #region Fields
        private readonly Func<Vector2> axisFunc;
        private Vector2 previousPosition;
        private Vector2 currentPosition;
        private int lastUpdatedFrame;
        #endregion

        #region Constructor
        public TouchButtonAxis2D(IInputInteractableConfiguration configuration, Func<bool> downFunc, Func<Vector2> axisFunc, Func<bool> touchFunc) : base(configuration, downFunc, touchFunc)
        {
            this.axisFunc = axisFunc;
        }
        #endregion

        public override void Update()
        {
            base.Update();
            // This frame guard is separate from the base class's private one, so the axis is
            // sampled once per frame even when Update is called repeatedly, and a second call does
            // not reset AxisDelta to zero.
            if (Time.frameCount > lastUpdatedFrame)
            {
                previousPosition = currentPosition;
                currentPosition = axisFunc.Invoke();
                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
