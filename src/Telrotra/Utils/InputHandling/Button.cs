using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A button whose state is read from a function
    /// </summary>
    public class Button : IButton
    {
        readonly Func<bool> downFunc;
        int lastUpdatedFrame;
        bool currentlyDown;
        bool previousDown;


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
        /// Whether or not the button remains currently down
        /// </summary>
        public bool IsButtonDown => currentlyDown;

        /// <summary>
        /// Whether or not the button remains currently up
        /// </summary>
        public bool IsButtonUp => !IsButtonDown;

        /// <summary>
        /// Whether or not the button was pressed down on this update - only true on one update per button down
        /// </summary>
        public bool OnButtonDown => IsButtonDown && !previousDown;

        /// <summary>
        /// Whether or not the button was pressed up on this update - only true on one update per button up
        /// </summary>
        public bool OnButtonUp => !IsButtonDown && previousDown;

        /// <summary>
        /// Whether or not the button exists on the current controller
        /// </summary>
        public bool Exists => true;

        /// <summary>
        /// How long the button has been down for
        /// </summary>
        public float ButtonDownDuration => IsButtonDown == false 
            ? 0
            : Time.time - ButtonDownStart;
        
        /// <summary>
        /// The start time of when the button has been held down since
        /// </summary>
        public float ButtonDownStart { get; private set; }

        /*==========================================
		 * 
		 * public functions
		 * 
		 */


        /// <summary>
        /// Initializes a button whose state is read from a function
        /// </summary>
        /// <param name="configuration">the configruations which this interactable was made with</param>
        /// <param name="downFunc">The function used to determine whether this button is signifying a "Down" or not. For example ()=>Input.GetKeyDown(KeyCode.Space)</param>
        public Button(IInputInteractableConfiguration configuration, Func<bool> downFunc)
        {
            Configuration = configuration;
            this.downFunc = downFunc;
        }




        /// <summary>
        /// Updates the interactable, to be called at most 1x per frame
        /// </summary>
        public virtual void Update()
        {
            // A second Update in the same frame does nothing, so OnButtonDown and OnButtonUp stay
            // true for that whole frame.
            if (Time.frameCount > lastUpdatedFrame)
            {
                // OnButtonDown and OnButtonUp compare against the last updated frame.
                // currentlyDown starts false, so a button already held on its first update reports
                // OnButtonDown.
                previousDown = currentlyDown;
                currentlyDown = downFunc.Invoke();
                
                if (OnButtonDown)
                {
                    // This uses scaled Time.time, matching ButtonDownDuration. For example, a
                    // press at 3.0 read at 3.5 gives 0.5. The start time stays at the last press
                    // after release.
                    ButtonDownStart = Time.time;
                }

                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
