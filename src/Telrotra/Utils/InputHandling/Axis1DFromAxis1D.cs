using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
	/// <summary>
	/// Wraps an Axis1D to update the value in a specified manner
	/// </summary>
	public class Axis1DFromAxis1D : IAxis1D
	{
		// The wrapped axis
		private IAxis1D axis1D;

		// The previous position, used to calculate the deta
		private float previousPosition;

		// The frame when we last updated, used to avoid recalculating more than 1x per frame
		private int lastUpdatedFrame;

		// The value the axis starts from as soon as the wrapped axis is not 0
		private float startValue;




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
		/// Initializes an axis that is 0 while the wrapped axis is 0, and otherwise maps the wrapped value onto the range from startValue to 1
		/// </summary>
		public Axis1DFromAxis1D(IInputInteractableConfiguration configuration, IAxis1D axis1D, float startValue = 0f)
		{
			Configuration = configuration;
			this.axis1D = axis1D;
			this.startValue = startValue;
		}




		/// <summary>
		/// Updates the interactable, to be called at most 1x per frame
		/// </summary>
		public void Update()
		{
			// This makes repeated calls in one frame no-ops, so AxisDelta spans one updated frame.
			if (Time.frameCount > lastUpdatedFrame)
			{
				previousPosition = Axis;

				// Only an exact 0 maps to 0; any other value, however small, lands near
				// startValue.
				if(axis1D.Axis == 0)
				{
					Axis = 0;
				}
				else
				{
					// For example, with startValue 0.2, an input of 0.5 gives 0.2 + 0.5·0.8 = 0.6
					// and 1 gives 1. An input of -1 gives -0.6, so negative inputs land between
					// -0.6 and 0.2.
					Axis = startValue + (axis1D.Axis * (1 - startValue));
				}

				// Update the last updated frame so this doesn't update more than 1x/frame
				lastUpdatedFrame = Time.frameCount;
			}
		}
	}
}
