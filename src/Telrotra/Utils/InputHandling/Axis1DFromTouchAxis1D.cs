using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// Wraps a TouchAxis1D in an interactable, with a custom value when the tile is not being touched
    /// </summary>
    public class Axis1DFromTouchAxis1D : IAxis1D
    {
        // The wrapped TouchAxis1D
        private ITouchAxis1D touchAxis1D;

        // The previous position, used to calculate delta
        private float previousPosition;

        // The frame when we last updated, used to avoid updating more than 1x per frame
        private int lastUpdatedFrame;

        // The value along the axis when we're not being touched, between -1 and 1
        private float notTouchedAxisValue;

        // The launch value along the axis when we are being touched, which will start at this value and increment
        private float touchedAxisStartValue;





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
        public float Axis { get; private set; }

        /// <summary>
        /// The change in axis value from last update
        /// </summary>
        public float AxisDelta => Axis - previousPosition;

        /// <summary>
        /// Whether or not this axis exists on the current controller
        /// </summary>
        public bool Exists => true;



        /*==========================================
		 * 
		 * public functions
		 * 
		 */


        /// <summary>
        /// Initializes an axis that gives notTouchedAxisValue while the touch axis is not touched, and otherwise maps the touch value onto the range from touchedAxisStartValue to 1
        /// </summary>
        /// <param name="configuration">the configuration which this interactable was made with</param>
        public Axis1DFromTouchAxis1D(IInputInteractableConfiguration configuration, ITouchAxis1D touchAxis1D,
            float notTouchedAxisValue, float touchedAxisStartValue = 0)
        {
            Configuration = configuration;
            this.touchAxis1D = touchAxis1D;
            this.notTouchedAxisValue = notTouchedAxisValue;
            this.touchedAxisStartValue = touchedAxisStartValue;
        }




        /// <summary>
        /// Updates the interactable, to be called 1x per frame ideally
        /// </summary>
        public void Update()
        {
            // Repeated calls in one frame are ignored, so AxisDelta covers one updated frame.
            if (Time.frameCount > lastUpdatedFrame)
            {
                previousPosition = Axis;

                // IsTouching decides this, not the axis value. A touch reading 0 therefore yields
                // touchedAxisStartValue, not notTouchedAxisValue.
                if (!touchAxis1D.IsTouching)
                {
                    Axis = notTouchedAxisValue;
                }
                else
                {
                    // For example, with start 0.25, a touch of 0.6 gives 0.25 + 0.6·0.75 = 0.7,
                    // and -1 gives -0.5. Starting or ending a touch can jump the value: from a
                    // not-touched -1 to 0.7 the delta is 1.7.
                    Axis = touchedAxisStartValue + (touchAxis1D.Axis * (1 - touchedAxisStartValue));
                }

                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
