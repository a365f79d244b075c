using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A 2D axis whose value is read from a function
    /// </summary>
    public class Axis2D : IAxis2D
    {
        readonly Func<Vector2> valueFunc;
        Vector2 previousPosition;
        int lastUpdatedFrame;

        /*==========================================
		 *
		 * accessors
		 * 
		 */


        /// <summary>
        /// Configuration this interactable was given
        /// </summary>
        public IInputInteractableConfiguration Configuration { get; }


        /// <summary>
        /// The position of the axis - can only be altered from within this class
        /// </summary>
        public Vector2 Axis { get; private set; }

        /// <summary>
        /// The change in axis value from last update
        /// </summary>
        public Vector2 AxisDelta => Axis - previousPosition;

        /// <summary>
        /// The value on the x-axis
        /// </summary>
        public float AxisX => Axis.x;

        /// <summary>
        /// The value on the y-axis
        /// </summary>
        public float AxisY => Axis.y;

        /// <summary>
        /// The change in value on x-axis from last update
        /// </summary>
        public float AxisDeltaX => AxisDelta.x;

        /// <summary>
        /// The change in value on the y-axis from the last update
        /// </summary>
        public float AxisDeltaY => AxisDelta.y;

        /// <summary>
        /// Whether or not the axis is pressed up
        /// </summary>
        public bool AxisUp => AxisY >= .5f;

        /// <summary>
        /// Whether or not the axis is pressed left
        /// </summary>
        public bool AxisLeft => AxisX <= -.5f;

        /// <summary>
        /// Whether or not the axis is pressed down
        /// </summary>
        public bool AxisDown => AxisY <= -.5f;

        /// <summary>
        /// Whether or not the axis is pressed right
        /// </summary>
        public bool AxisRight => AxisX >= .5f;

        /// <summary>
        /// Whether or not this axis exists on the current controller
        /// </summary>
        public bool Exists => true;

        /*==========================================
		 * 
		 * public functions
		 * 
		 */
        public Axis2D(IInputInteractableConfiguration configuration, Func<Vector2> valueFunc)
        {
            Configuration = configuration;
            this.valueFunc = valueFunc;
        }

        /// <summary>
        /// Updates the interactable, to be called at most 1x per frame
        /// </summary>
        public void Update()
        {
            // The function is polled at most once per frame, so AxisDelta is the change since the
            // previous updated frame, not since the previous call.
            if (Time.frameCount > lastUpdatedFrame)
            {
                // This must be copied before Axis is overwritten, or AxisDelta would always read
                // zero.
                previousPosition = Axis;
                // The value is stored as returned, without clamping or a dead zone. The direction
                // flags test it against 0.5, so (0.5, 0.5) counts as both up and right.
                Axis = valueFunc.Invoke();
                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
