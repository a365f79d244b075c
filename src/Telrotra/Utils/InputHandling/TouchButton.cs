using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A button that represents a trigger, paired with a "a finger has touched the trigger" button.
    /// This button does not track if the trigger exists on a particular controller,
    /// it will simply return false on its isButtonDown and should be used in
    /// a ButtonInteraction that restricts which controllers are checked
    /// </summary>
    public class TouchButton : Button, ITouchButton
    {
        #region ITouch Properties
        public float TouchStart { get; private set; }
        public float TouchEnd { get; private set; }
        /// <summary>
        /// Measured against Time.time, so it pauses with time scale, unlike Shake, which uses real
        /// time.
        /// </summary>
        public float TouchDuration { get { return IsTouching ? Time.time - TouchStart : 0f; } }
        public bool IsTouching { get; private set; }
        /// <summary>
        /// Edges compare against the value from the previous polled frame, so they stay true for
        /// the whole frame they occurred in.
        /// </summary>
        public bool OnTouchStart { get { return IsTouching && !previouslyTouching; } }
        public bool OnTouchEnd { get { return !IsTouching && previouslyTouching; } }
        #endregion

        #region Fields
        private Func<bool> touchFunc;
        /// <summary>
        /// Own frame guard, separate from the derived classes' fields of the same name, so each
        /// level polls once per frame independently.
        /// </summary>
        private int lastUpdatedFrame = 0;
        private bool previouslyTouching;
        #endregion

        #region Constructor
        public TouchButton(IInputInteractableConfiguration configuration, Func<bool> downFunc, Func<bool> touchFunc) : base(configuration, downFunc)
        {
            this.touchFunc = touchFunc;
        }
        #endregion

        public override void Update()
        {
            base.Update();
            // Repeated Update calls in the same frame must not shift previouslyTouching, or
            // OnTouchStart and OnTouchEnd would be lost.
            if (Time.frameCount > lastUpdatedFrame)
            {
                previouslyTouching = IsTouching;
                IsTouching = touchFunc.Invoke();
                if (OnTouchStart)
                {
                    TouchStart = Time.time;
                }
                if (OnTouchEnd)
                {
                    TouchEnd = Time.time;
                }
                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
