using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A button that represents a trigger, paired with a "a finger has wriggled on the trigger" axis.
    /// This button does not track if the trigger exists on a particular controller,
    /// it will simply return false on its isButtonDown and 0 for its value and should be used in
    /// a ButtonInteraction and Axis1DInteractions that restricts which controllers are checked
    /// </summary>
    public class TouchButtonAxis1D : TouchButton, ITouchButtonAxis1D
    {
        #region IAxis1D Properties
        public float Axis { get; private set; }

        /// <summary>
        /// Change since the previous polled frame; 0 after a second Update in the same frame
        /// because of the frame guard.
        /// </summary>
        public float AxisDelta { get { return Axis - previousValue; } }
        #endregion

        #region Fields
        private readonly Func<float> valueFunc;
        private float previousValue;
        private int lastUpdatedFrame;
        #endregion


        #region Constructor
        public TouchButtonAxis1D(IInputInteractableConfiguration configuration, Func<bool> downFunc, Func<float> valueFunc, Func<bool> touchFunc) : base(configuration, downFunc, touchFunc)
        {
            this.valueFunc = valueFunc;
        }
        #endregion

        public override void Update()
        {
            base.Update();
            if (Time.frameCount > lastUpdatedFrame)
            {
                // Previous value must be captured before polling, or AxisDelta would always be
                // zero.
                previousValue = Axis;
                Axis = valueFunc.Invoke();
                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
